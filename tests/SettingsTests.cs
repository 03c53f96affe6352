/*
 * Drives a running Game through text commands such as click, wait, tap and screen, and checks the
 * settings panel, prompts, the rating button, the remove-ads dialog, audio, interstitial ads and
 * level scoring. Each test wraps its Game in a using block so it is disposed. Do returns text
 * output, and g.log collects the platform calls the game makes. Restart builds a second Game that
 * must read back the settings saved by the first.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Settings, prompts, dialogs, sounds, and the scoring rules behind the game-over panel.</summary>
public class SettingsTests
{
    [Fact]
    public void SettingsOpenAndSwitchesFlipShowSaveAndSurviveARestart()
    {
        using (Game g = new Game())
        {
            Transform group = g.gm.settingPanel.settingGroupTra;
            g.Do("click settings");
            g.Do("wait 0.5");
            // Opening settings slides the group to y = -810 after 0.5 s, and closing it returns
            // the group to 0.
            Assert.Equal(-810f, group.localPosition.y, 2);
            g.Do("click audio");
            g.Do("click music");
            Assert.False(g.gm.audioManager.musicAudioSource.isPlaying);
            // The first click turns vibration off, so no vibrate call is logged. The second turns
            // it back on, which logs one. The third leaves it off for the restart checks.
            g.Do("click vibrate");
            Assert.DoesNotContain("Handheld.Vibrate", g.log.ToString());
            g.Do("click vibrate");
            Assert.Contains("Handheld.Vibrate", g.log.ToString());
            g.Do("click vibrate");
            g.Do("click settings");
            g.Do("wait 0.5");
            Assert.Equal(0f, group.localPosition.y, 2);
            // With the panel closed the audio button is off screen, so Do returns this message
            // instead of clicking.
            Assert.Equal("audio is not on the screen\n", g.Do("click audio"));
            // The restarted game must load all three switches as off, with icon 0 of each pair
            // shown and icon 1 hidden.
            using (Game again = g.Restart())
            {
                SettingPanel s = again.gm.settingPanel;
                Assert.True(again.gm.audioManager.isAudioOff);
                Assert.False(again.gm.isMusicOn);
                Assert.False(again.gm.isVibrateOn);
                Assert.True(s.audioPicList[0].activeSelf && s.musicPicList[0].activeSelf && s.vibratePicList[0].activeSelf);
                Assert.False(s.audioPicList[1].activeSelf || s.musicPicList[1].activeSelf || s.vibratePicList[1].activeSelf);
                Assert.False(again.gm.audioManager.musicAudioSource.isPlaying);
                again.Do("click settings");
                again.Do("wait 0.5");
                again.Do("click music");
                Assert.True(again.gm.audioManager.musicAudioSource.isPlaying);
            }
        }
    }

    [Theory]
    [InlineData("ranking", "排行榜功能暂不可用！")]
    [InlineData("restore", "功能暂不可用！")]
    public void UnavailableFeaturesPromptInRed(string button, string prompt)
    {
        using (Game g = new Game())
        {
            g.Do("click settings");
            g.Do("wait 0.5");
            g.Do("click " + button);
            Assert.Contains("text PromptText: " + prompt, g.Do("screen"));
            // A red channel of 1 marks an error-style prompt, and the prompt hides itself within
            // 2.5 s.
            Assert.Equal(1f, g.gm.promptText.color.r);
            g.Do("wait 2.5");
            Assert.False(g.gm.promptText.gameObject.activeSelf);
        }
    }

    [Fact]
    public void RateOpensTheReviewPageAndSavesTheRating()
    {
        using (Game g = new Game())
        {
            g.Do("click settings");
            g.Do("wait 0.5");
            // The rating flag is unset on a fresh game and is set by the same click that opens the
            // review page.
            Assert.False(CommonDefine.IsHaoPing());
            g.Do("click rate");
            Assert.Contains("Application.OpenURL: https://apps.apple.com/app/idYOUR_APP_STORE_ID?action=write-review", g.log.ToString());
            Assert.True(CommonDefine.IsHaoPing());
        }
    }

    [Fact]
    public void RemoveAdsHandsTheDialogToTheActivity()
    {
        using (Game g = new Game())
        {
            g.Do("click remove-ads");
            Assert.Contains("currentActivity.ShowDialog(\"去除广告功能暂时仅在iOS上可用，安卓玩家敬请期待！\", \"\", \"确 定\")", g.log.ToString());
        }
    }

    [Fact]
    public void EffectsPlayOnceDuckTheMusicAndMusicFollowsTheGame()
    {
        using (Game g = new Game())
        {
            AudioManager audio = g.gm.audioManager;
            Assert.Equal(audio.startBgMusic, audio.musicAudioSource.clip);
            g.Do("wait 2");
            // The list is cleared after the start-up wait so that only the sound of the next click
            // is counted.
            g.effects.oneShots.Clear();
            g.Do("click remove-ads");
            Assert.Equal(new[] { "button" }, g.effects.oneShots.Select(c => c.name));
            // Music is ducked to 0.25 shortly after the button effect and is back at 0.5 one
            // second later.
            g.Do("wait 0.4");
            Assert.Equal(0.25f, audio.musicAudioSource.volume, 3);
            g.Do("wait 1");
            Assert.Equal(0.5f, audio.musicAudioSource.volume, 3);
            g.Do("click level 1");
            Assert.Contains(audio.musicAudioSource.clip, audio.gameBgMusicList);
            Assert.Equal("gameStart", g.effects.oneShots.Last().name);
            // With isAudioOff set, a tap on the board plays no effect at all.
            audio.isAudioOff = true;
            g.effects.oneShots.Clear();
            g.Do("tap 540 960");
            Assert.Empty(g.effects.oneShots);
            // Clearing isLevelPass makes DoGameOver a failure, which stops the music. Going home
            // then restarts the start music.
            CommonDefine.isLevelPass = false;
            g.gm.DoGameOver();
            Assert.False(audio.musicAudioSource.isPlaying);
            g.Do("click over-home");
            Assert.Equal(audio.startBgMusic, audio.musicAudioSource.clip);
            Assert.True(audio.musicAudioSource.isPlaying);
        }
    }

    [Fact]
    public void InterstitialWaitsTenSecondsAndIsOffAfterReview()
    {
        using (Game g = new Game())
        {
            // The call made before 10 s have passed shows nothing. Of the two calls made
            // afterwards, only one logs an ad.
            g.gm.ShowChayeAds();
            g.Do("wait 10");
            Assert.DoesNotContain("ShowInteractionAd", g.log.ToString());
            g.gm.ShowChayeAds();
            g.gm.ShowChayeAds();
            Assert.Single(g.log.ToString().Split('\n'), l => l.Contains("ShowInteractionAd"));
        }
        // A saved isShowAdKey of 1 turns interstitials off even after the 10 s wait.
        using (Game g = new Game(Game.GuideDone + CommonDefine.isShowAdKey + "\t1\n"))
        {
            g.Do("wait 11");
            g.gm.ShowChayeAds();
            Assert.DoesNotContain("ShowInteractionAd", g.log.ToString());
        }
    }

    /// <summary>
    /// Each row gives a pass time, the expected score percent and the expected star count. For
    /// example, 25 s gives 0.8, so 24 × 0.8 = 19.2, which is ceiled to 20, with 2 stars.
    /// </summary>
    [Theory]
    [InlineData(18f, 1f, 3)]
    [InlineData(25f, 0.8f, 2)]
    [InlineData(32f, 0.6f, 1)]
    [InlineData(36f, 0.4f, 0)]
    [InlineData(36.5f, 0f, 0)]
    public void ScoreAndStarsFollowTheTimeThresholds(float passTime, float percent, int stars)
    {
        using (Game g = new Game())
        {
            g.Do("click level 1");
            // Stopping the countdown keeps the timer from overwriting passTime after it is set by
            // hand.
            g.gm.StopGameTimeCutDownAni();
            g.panel.passTime = passTime;
            g.panel.currentScore = 24;
            // FinallyScoreCalculation is private, so the test calls it through reflection.
            typeof(GamePanel).GetMethod("FinallyScoreCalculation", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(g.panel, null);
            Assert.Equal(percent, g.panel.percentCount);
            Assert.Equal(Mathf.CeilToInt(24 * percent), g.panel.finallyScoreGet);
            g.gm.DoGameOver();
            g.Do("wait 2.1");
            // The stars are counted by sprite name once the game-over panel has had 2.1 s to
            // animate.
            Assert.Equal(stars, g.gm.gameOverPanel.gameoverStarList.Count(s => s.sprite.name == "starOn"));
        }
    }
}
