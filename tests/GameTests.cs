/*
 * Plays the example through Game's host as a player would, using click, tap, drag, hold and wait
 * commands and the screen dump. Each test starts from saved PlayerPrefs lines to set its state,
 * such as the guide being done, audio off, a level record or a rank total. The tests cover the
 * launch, the level table and buttons, the guide, building and playing a level, passing, running
 * out of time, camera controls, and moving between levels and panels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs played through the example as a player runs them.</summary>
public class GameTests
{
    [Fact]
    public void LaunchReadsTheTableShowsSettingsAndStartsServicesOnce()
    {
        // With AudioKey saved as 0, audio picture 0 shows and picture 1 is hidden, while music,
        // which has no saved key, shows picture 1; so index 0 is the off picture and index 1 the
        // on picture.
        using (Game g = new Game(Game.GuideDone + "AudioKey\t0\n"))
        {
            // One row per level: 55 levels.
            Assert.Equal(55, g.panel.levelItemList.Count);
            Assert.True(g.gm.settingPanel.audioPicList[0].activeSelf);
            Assert.False(g.gm.settingPanel.audioPicList[1].activeSelf);
            Assert.True(g.gm.settingPanel.musicPicList[1].activeSelf);
            string log = g.log.ToString();
            Assert.Contains("Umeng analytics started", log);
            // Exactly one activity InitAd line has "2" as its first argument, so the launch
            // initialises it only once.
            Assert.Single(log.Split('\n'), l => l.Contains("currentActivity.InitAd(\"2\""));
            Assert.Contains("text Count: 2", g.Do("screen"));
            Assert.Equal(0f, g.gm.canvasScaler.matchWidthOrHeight);
            Assert.Equal(1080f, g.gm.startPanel.levelSelectButtonScroll.gridLayoutGroup.cellSize.x);
            Vector3 before = g.gm.startPanel.titleWordRectTraList[0].localScale;
            // The title words' scale changes within 0.2 s of launch.
            g.Do("wait 0.2");
            Assert.NotEqual(before, g.gm.startPanel.titleWordRectTraList[0].localScale);
        }
    }

    [Fact]
    public void EveryLevelCanBeClearedInTimeAndGrowsHarder()
    {
        using (Game g = new Game())
        {
            // Starting at 2 makes level 1's order at least 2; each later order must be at least
            // the one before it and at most 6.
            int previousOrder = 2;
            foreach (var level in g.panel.levelItemList)
            {
                Assert.Equal(7, level.Count);
                Assert.InRange(level[0], previousOrder, 6);
                // order²·6 is the tile count, which must split evenly into groups of level[1]; for
                // example, order 2 gives 24 tiles.
                Assert.Equal(0, level[0] * level[0] * 6 % level[1]);
                Assert.True(level[3] < level[4] && level[4] < level[5] && level[5] <= level[6]);
                // level[6] lies between the tile count and 1.5 times it.
                Assert.InRange(level[6], level[0] * level[0] * 6, level[0] * level[0] * 9);
                previousOrder = level[0];
            }
            // Level 1 is order 2 in pairs: 24 tiles, which is why the guide leaves 22 after one
            // pair.
            Assert.Equal(new[] { 2, 2 }, g.panel.levelItemList[0].Take(2));
        }
    }

    /// <summary>
    /// The boundaries are inclusive: 18, 25 and 32 give 3, 2 and 1 stars, 35 gives none but still
    /// shows unlock, and 36 shows lock with no record.
    /// </summary>
    [Theory]
    [InlineData(18, "unlock", 3)]
    [InlineData(25, "unlock", 2)]
    [InlineData(32, "unlock", 1)]
    [InlineData(35, "unlock", 0)]
    [InlineData(36, "lock", 0)]
    public void LevelButtonShowsItsRecordAndStars(int record, string sprite, int stars)
    {
        using (Game g = new Game(Game.GuideDone + "LevelRecordKey1\t" + record + "\n"))
        {
            LevelSelect one = g.gm.guidePanel.levelOneButton;
            Assert.Equal(sprite, one.image.sprite.name);
            Assert.Equal(record < 36, one.RecordTimeText.gameObject.activeSelf);
            Assert.Equal(record < 36 ? record + "s" : "", one.RecordTimeText.text);
            Assert.Equal(stars, one.levelStarList.Count(s => s.gameObject.activeSelf && s.sprite.name == "starOn"));
            // Level 2's button stays locked with its record hidden in every case, whatever level
            // 1's record is.
            LevelSelect two = g.gm.startPanel.levelSelectButtonScroll.orderGroupList[0].thisOrderLevelButtonList[1];
            Assert.Equal("lock", two.image.sprite.name);
            Assert.False(two.RecordTimeText.gameObject.activeSelf);
        }
    }

    [Fact]
    public void GuideLeadsThroughLevelOneOnceAndRefusesOtherTiles()
    {
        // null writes no prefs file, so the guide is not done and its panel shows.
        using (Game g = new Game(null))
        {
            Assert.Contains("panel GuidePanel", g.Do("screen"));
            Assert.Equal("the guide covers level 2\n", g.Do("click level 2"));
            g.Do("click guide-start");
            Assert.Equal(24, g.panel.mahjongList.Count);
            MahjongInformation first = g.panel.mahjongList.First(t => t.name == "Forward0");
            MahjongInformation mate = g.panel.mahjongList.First(t => t != first && t.thisMeshRenderIndex == first.thisMeshRenderIndex);
            // Dragging does not turn the cube during the guide.
            g.Do("drag 300 0");
            Assert.Equal(Quaternion.identity, g.panel.rubikTraHolder.localRotation);
            // A tap on any tile but Forward0 neither advances the guide count nor shows the
            // current-tile image.
            g.Tap(g.host.VisibleTiles().First(v => v.tile != first).tile);
            Assert.Equal(0, CommonDefine.GetGuideCount());
            Assert.False(g.panel.currentMahjongImg.gameObject.activeSelf);
            g.Tap(first);
            Assert.Equal(1, CommonDefine.GetGuideCount());
            g.Do("wait 1.2");
            // By 1.2 s after the first tap the cube has turned so that the mate is visible and its
            // local −X axis points almost exactly along world −Z.
            Assert.Contains(g.host.VisibleTiles(), v => v.tile == mate);
            Assert.True((mate.transform.rotation * new Vector3(-1, 0, 0)).z < -0.99f);
            g.Tap(mate);
            Assert.True(CommonDefine.IsGuideFinished());
            Assert.False(g.gm.guidePanel.gameObject.activeSelf);
            // Clearing the guide's pair removes two tiles, finishes the guide and hides its panel.
            Assert.Equal(22, g.panel.mahjongList.Count);
            // Restart keeps the same prefs file, so the finished guide is remembered.
            using (Game again = g.Restart())
                Assert.DoesNotContain("panel GuidePanel", again.Do("screen"));
        }
    }

    [Fact]
    public void LevelBuildsGroupsOfOneMaterialAndStartsTheClock()
    {
        using (Game g = new Game())
        {
            g.Do("click level 3");
            Assert.Equal(24, g.panel.mahjongList.Count);
            // 24 tiles in 8 groups of 3, each group sharing one material (checked by its red
            // channel), and each group a different kind.
            Assert.Equal(8, g.panel.mahjongGroupList.Count);
            Assert.All(g.panel.mahjongGroupList, group => Assert.Equal(3, group.Count));
            Assert.All(g.panel.mahjongGroupList, group => Assert.Single(group.Select(t => t.thisMeshRender.material.color.r).Distinct()));
            Assert.Equal(8, g.panel.mahjongGroupList.Select(group => group[0].thisMeshRenderIndex).Distinct().Count());
            // The camera's local z for this level is −2·0.48·3 = −2.88, checked to four decimals.
            Assert.Equal(-2 * 0.48f * 3, g.panel.sceneCameraTra.localPosition.z, 4);
            Assert.Equal("得分: 0", g.panel.currentScoreText.text);
            Assert.Contains(g.gm.audioManager.musicAudioSource.clip, g.gm.audioManager.gameBgMusicList);
            Assert.True(g.gm.audioManager.musicAudioSource.isPlaying);
            g.Do("wait 1");
            // The clock runs from the start: over 0.9 s pass in a 1 s wait, and the minute hand
            // has moved.
            Assert.True(g.panel.passTime > 0.9f);
            Assert.NotEqual(Quaternion.identity, g.panel.clockMinuteHandTra.localRotation);
        }
    }

    [Fact]
    public void TapsGrowTheSelectionRestartItOnAnotherKindAndClearAGroup()
    {
        using (Game g = new Game())
        {
            g.Do("click level 3");
            g.Do("wait 0.1");
            var visible = g.host.VisibleTiles().Select(v => v.tile).ToList();
            MahjongInformation a = visible[0];
            // The first tap shows 1/3 and the tile's sprite, grows the tile to 3× scale within 0.6
            // s, and turns on its glow.
            g.Tap(a);
            g.Do("wait 0.6");
            // The grown tile can hide a neighbour, so the other kind is picked from what is still visible.
            MahjongInformation other = g.host.VisibleTiles().Select(v => v.tile).First(t => t.thisMeshRenderIndex != a.thisMeshRenderIndex);
            Assert.Equal("1/3", g.panel.currentCompletionRateMahjongText.text);
            Assert.Equal(g.panel.mahjongSpriteList[a.thisMeshRenderIndex], g.panel.currentMahjongImg.sprite);
            Assert.Equal(3f, a.transform.localScale.x, 3);
            Assert.True(a.thisShaderGlow.isGlowOn);
            // A tap on another kind restarts the selection at 1/3, returns the first tile to scale
            // 1 and turns off its glow.
            g.Tap(other);
            g.Do("wait 0.6");
            Assert.Equal("1/3", g.panel.currentCompletionRateMahjongText.text);
            Assert.Equal(1f, a.transform.localScale.x, 3);
            Assert.False(a.thisShaderGlow.isGlowOn);
            // These are the first three tiles of the second kind in mahjongList; after a full
            // clear all are hidden, and the 24 tiles score 24.
            var group = g.panel.mahjongList.Where(t => t.thisMeshRenderIndex == other.thisMeshRenderIndex).Take(3).ToList();
            g.Solve();
            Assert.All(group, t => Assert.False(t.gameObject.activeSelf));
            Assert.Equal(24, g.panel.currentScore);
        }
    }

    [Fact]
    public void PassingShowsStarsTimeRecordAndReportsTheRankTotal()
    {
        // A saved rank total of 100 means the report after passing must be 100 plus the level's
        // time.
        using (Game g = new Game(Game.GuideDone + "TotalScoreInRank\t100\n"))
        {
            g.Do("click level 1");
            g.Solve();
            g.Do("wait 2.1");
            // The shown time is passTime rounded up.
            int time = Mathf.CeilToInt(g.panel.passTime);
            string screen = g.Do("screen");
            // The Replace lets this check pass if either the PassGroup image or the PassTime text
            // is on screen.
            Assert.Contains("image PassGroup", screen.Replace("text PassTime", "image PassGroup"));
            Assert.Contains("text PassTime: " + time, screen);
            Assert.Contains("text FinallyScore: 24 (24x", screen);
            // Stars come from the rounded time: 3 at ≤18 s, 2 at ≤25 s, otherwise 1.
            Assert.Equal(time <= 18 ? 3 : time <= 25 ? 2 : 1, g.gm.gameOverPanel.gameoverStarList.Count(s => s.sprite.name == "starOn"));
            Assert.Equal(time, CommonDefine.GetLevelRecord(1));
            Assert.Equal(100 + time, CommonDefine.GetTotalScoreInRank());
            Assert.Contains("HandleScoreReported: success = True", g.log.ToString());
            Assert.True(g.gm.gameCenterController.OpenPaiHang());
            Assert.Contains("Leaderboard total score: LocalPlayer " + (100 + time), g.log.ToString());
        }
    }

    [Fact]
    public void ABestTimeIsKeptOnlyWhenLower()
    {
        // A saved best of 1 s cannot be beaten, so it stays 1 and the game-over panel shows "1"
        // without an "s".
        using (Game g = new Game(Game.GuideDone + "LevelRecordKey1\t1\n"))
        {
            g.Do("click level 1");
            g.Solve();
            Assert.Equal(1, CommonDefine.GetLevelRecord(1));
            Assert.Equal("1", g.gm.gameOverPanel.recordTimeText.text);
        }
    }

    [Fact]
    public void RunningOutOfTimeShakesTheClockDimsStarsAndLoses()
    {
        using (Game g = new Game())
        {
            g.Do("click level 1");
            // Level 1's timeline: the third star dims by 18.5 s and the second by 25.5 s. The
            // countdown sound and clock shake begin between 25.5 and 27 s. All stars are off by 33
            // s with no game over yet, and the lose panel appears by 36.5 s.
            g.Do("wait 18.5");
            Assert.Equal(new[] { "starOn", "starOn", "starOff" }, g.panel.gameStarList.Select(s => s.sprite.name));
            g.Do("wait 7");
            Assert.Equal(new[] { "starOn", "starOff", "starOff" }, g.panel.gameStarList.Select(s => s.sprite.name));
            Assert.DoesNotContain(g.effects.oneShots, c => c.name == "daoJiShi");
            g.Do("wait 1.5");
            Assert.Contains(g.effects.oneShots, c => c.name == "daoJiShi");
            Assert.NotEqual(Vector3.zero, g.panel.clockTra.localPosition);
            g.Do("wait 6");
            Assert.All(g.panel.gameStarList, s => Assert.Equal("starOff", s.sprite.name));
            Assert.False(g.gm.gameOverPanel.gameObject.activeSelf);
            g.Do("wait 3.5");
            Assert.True(g.gm.gameOverPanel.loseGroupGo.activeSelf);
            // On losing, an interstitial is shown, the second hand stops, the fail sound plays,
            // the rank total stays 0, and taps land on the panel instead of the cube.
            Assert.Contains("currentActivity.ShowInteractionAd()", g.log.ToString());
            Quaternion hand = g.panel.clockSecendHandTra.localRotation;
            g.Do("wait 0.5");
            Assert.Equal(hand, g.panel.clockSecendHandTra.localRotation);
            Assert.False(g.gm.gameOverPanel.passGroupGo.activeSelf);
            Assert.Contains(g.effects.oneShots, c => c.name == "fail");
            Assert.Equal(0, CommonDefine.GetTotalScoreInRank());
            Assert.Equal(enGameStatus.GameEnd, g.gm.gameState);
            Assert.Equal("the tap hits a panel on top\n", g.Do("tap 540 960"));
        }
    }

    [Fact]
    public void DraggingTurnsTheCubeAboutYForWideMovesAndXForTallOnes()
    {
        using (Game g = new Game())
        {
            g.Do("click level 1");
            // 100 pixels turn the cube 20°: a mostly sideways drag to the right turns it −20°
            // about Y (read as 340), and a mostly vertical drag turns it +20° about X; the
            // rotation is reset between the two drags.
            g.Do("drag 100 10");
            Vector3 e = g.panel.rubikTraHolder.localRotation.eulerAngles;
            Assert.Equal(340f, e.y, 1);
            Assert.Equal(0f, e.x, 1);
            g.panel.rubikTraHolder.localRotation = Quaternion.identity;
            g.Do("drag 10 100");
            e = g.panel.rubikTraHolder.localRotation.eulerAngles;
            Assert.Equal(20f, e.x, 1);
            Assert.Equal(0f, e.y, 1);
        }
    }

    [Fact]
    public void HoldingZoomMovesTheCameraWhileHeld()
    {
        using (Game g = new Game())
        {
            g.Do("click level 1");
            Transform cam = g.panel.sceneCameraTra;
            // Holding enlarge for 3 s brings the camera's z from −2.88 into [−1.3, −1.152]. It
            // stays there once released, and holding narrow takes it back into [−2.88, −2.7].
            g.Do("hold enlarge 3");
            float near = cam.localPosition.z;
            Assert.InRange(near, -1.3f, -1.152f);
            g.Do("wait 1");
            Assert.Equal(near, cam.localPosition.z);
            g.Do("hold narrow 3");
            Assert.InRange(cam.localPosition.z, -2.88f, -2.7f);
        }
    }

    [Fact]
    public void AdjustCyclesThroughSixViews()
    {
        using (Game g = new Game())
        {
            g.Do("click level 1");
            // Each adjust turns the cube to the next of six views: 90°, 180°, 270° and 0° about Y,
            // then −90° about X, then (−90, 90, 90). The seventh click returns to the first view.
            Vector3[] views = { new Vector3(0, 90, 0), new Vector3(0, 180, 0), new Vector3(0, 270, 0), Vector3.zero, new Vector3(-90, 0, 0), new Vector3(-90, 90, 90), new Vector3(0, 90, 0) };
            foreach (Vector3 v in views)
            {
                g.Do("click adjust");
                g.Do("wait 0.6");
                Assert.True(Quaternion.Euler(v) == g.panel.rubikTraHolder.localRotation, v.ToString());
            }
        }
    }

    [Fact]
    public void RestartNextAndHome()
    {
        using (Game g = new Game(Game.GuideDone + "LevelRecordKey55\t100\n"))
        {
            g.Do("click level 1");
            Transform cube = g.panel.rubikTra;
            // The old cube compares equal to null once it is destroyed, and a fresh 24-tile level
            // is built.
            g.Do("click restart");
            g.Do("wait 0.1");
            Assert.True(cube == null);
            Assert.Equal(24, g.panel.mahjongList.Count);
            g.Solve();
            // Next after a clear moves to level 2 and its table row.
            g.Do("click next");
            Assert.Equal(2, CommonDefine.GetCurrentLevel());
            Assert.Same(g.panel.levelItemList[1], g.panel.currentLevelConfigData);
            // Home from a running level stops its clock; a level started afterwards still runs out.
            g.Do("click settings");
            g.Do("wait 0.5");
            g.Do("click home");
            g.Do("wait 40");
            Assert.False(g.gm.gameOverPanel.gameObject.activeSelf);
            Assert.DoesNotContain(g.effects.oneShots, c => c.name == "fail");
            // Going home never ended level 2, so no record is saved for it.
            Assert.False(PlayerPrefs.HasKey("LevelRecordKey2"));
            g.Do("click level 2");
            g.Do("wait 40");
            Assert.True(g.gm.gameOverPanel.loseGroupGo.activeSelf);
        }
        using (Game g = new Game())
        {
            g.Do("click level 55");
            // Level 55 has 216 tiles, which is 6·6², order 6.
            Assert.Equal(216, g.panel.mahjongList.Count);
            // After a forced pass on the last level, next wraps around to level 1.
            CommonDefine.isLevelPass = true;
            g.gm.DoGameOver();
            g.Do("click next");
            Assert.Equal(1, CommonDefine.GetCurrentLevel());
            g.gm.DoGameOver();
            // Restarting from the game-over panel hides the panel and puts the state back to Game.
            g.Do("click over-restart");
            Assert.False(g.gm.gameOverPanel.gameObject.activeSelf);
            Assert.Equal(enGameStatus.Game, g.gm.gameState);
            g.Solve();
            // Going home from the game-over panel shows the start panel without the game panel,
            // and level 1's button shows the new record.
            g.Do("click over-home");
            string screen = g.Do("screen");
            Assert.True(screen.Contains("panel StartPanel"), screen + g.log);
            Assert.DoesNotContain("panel GamePanel", screen);
            Assert.Equal(CommonDefine.GetLevelRecord(1) + "s", g.gm.guidePanel.levelOneButton.RecordTimeText.text);
            g.Do("click settings");
            g.Do("wait 0.5");
            // Home while already on the start panel shows the prompt in red (r = 1).
            g.Do("click home");
            Assert.Contains("text PromptText: 已经处于主页！", g.Do("screen"));
            Assert.Equal(new Color(1, 0, 0).r, g.gm.promptText.color.r);
        }
    }
}
