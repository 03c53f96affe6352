/*
 * Plays one-shot sound effects on one AudioSource and background music on another, and lowers the
 * music briefly whenever an effect plays. Each effect method checks isAudioOff, fires its clip
 * with PlayOneShot and then calls ShowWeakenMusicCor. That method restarts one shared coroutine,
 * which tweens the music volume down to 0.25 and, after a delay, back up to 0.5. Music selection
 * reads isMusicOn and gameState from GameManager instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AudioManager : MonoBehaviour
{

    /// <summary>
    /// This flag gates only the sound effect methods. Music follows GameManager's isMusicOn.
    /// </summary>
    [HideInInspector]
    public bool isAudioOff;
    public AudioSource clipAudioSource;      //用于播放整体音效资源（一次性播放）
    public AudioSource musicAudioSource;     //用于循环播放背景音乐

    public AudioClip startBgMusic;
    public List<AudioClip> gameBgMusicList = new List<AudioClip>();
    public AudioClip enlargeNarrowAudio;      //变大变小音效
    public AudioClip destroyMahjongAudio;     //消除麻将音效
    public AudioClip buttonAudio;             //按钮音效
    public AudioClip gameStartAudio;          //游戏开始音效
    public AudioClip daoJiShiAudio;           //倒计时音效
    public AudioClip passAudio;               //过关音效
    public AudioClip failAudio;               //失败音效
    public AudioClip starGetAudio;            //获得星星的音效
    public AudioClip mahjongTouchAudio;       //触碰麻将音效

    /// <summary>
    /// Holds the lowering coroutine that is running so a later effect can stop it first. It is null
    /// until the first effect plays.
    /// </summary>
    private Coroutine weakenMusicCor;         //暂时降低背景音乐强度的关键帧

    private void Awake()
    {
        // These are the baseline levels. The music's 0.5 is also the level that WeakenMusicVolume
        // restores after lowering it.
        clipAudioSource.volume = 1f;
        musicAudioSource.volume = 0.5f;
    }


    void Start()
    {

    }

    void Update()
    {

    }


    /// <summary>
    /// 播放变大变小音效
    /// </summary>
    public void PlayEnlargeNarrowAudio()
    {
        if (!isAudioOff)
        {
            clipAudioSource.PlayOneShot(enlargeNarrowAudio);
            ShowWeakenMusicCor(1f);
        }
    }

    /// <summary>
    /// 播放消除麻将音效
    /// </summary>
    public void PlayDestroyMahjongAudio()
    {
        if (!isAudioOff)
        {
            clipAudioSource.PlayOneShot(destroyMahjongAudio);
            ShowWeakenMusicCor(1f);
        }
    }

    /// <summary>
    /// 播放按钮音效
    /// </summary>
    public void PlaybuttonAudio()
    {
        if (!isAudioOff)
        {
            clipAudioSource.PlayOneShot(buttonAudio);
            ShowWeakenMusicCor(1f);
        }
    }

    /// <summary>
    /// 播放游戏开始音效
    /// </summary>
    public void PlayGameStartAudio()
    {
        if (!isAudioOff)
        {
            clipAudioSource.PlayOneShot(gameStartAudio);
            ShowWeakenMusicCor(1f);
        }
    }

    /// <summary>
    /// 播放倒计时音效
    /// </summary>
    public void PlayDaoJiShiAudio()
    {
        if (!isAudioOff)
        {
            clipAudioSource.PlayOneShot(daoJiShiAudio);
            // The countdown keeps the music lowered for 13 seconds instead of the 1 second used by
            // every other effect.
            ShowWeakenMusicCor(13f);
        }
    }

    /// <summary>
    /// 播放过关音效
    /// </summary>
    public void PlayPassAudio()
    {
        if (!isAudioOff)
        {
            clipAudioSource.PlayOneShot(passAudio);
            ShowWeakenMusicCor(1f);
        }
    }

    /// <summary>
    /// 播放失败音效
    /// </summary>
    public void PlayFailAudio()
    {
        if (!isAudioOff)
        {
            clipAudioSource.PlayOneShot(failAudio);
            ShowWeakenMusicCor(1f);
        }
    }

    /// <summary>
    /// 播放获得星星音效
    /// </summary>
    public void PlaystarGetAudio()
    {
        if (!isAudioOff)
        {
            clipAudioSource.PlayOneShot(starGetAudio);
            ShowWeakenMusicCor(1f);
        }
    }

    /// <summary>
    /// 播放触碰麻将时音效
    /// </summary>
    public void PlayMahjongTouchAudio()
    {
        if (!isAudioOff)
        {
            clipAudioSource.PlayOneShot(mahjongTouchAudio);
            ShowWeakenMusicCor(1f);
        }
    }

    /// <summary>
    /// 播放开始界面背景音乐
    /// </summary>
    public void PlayStartBgMusic()
    {
        // Unlike PlayBgMusic, this ignores gameState and always uses the start-screen clip when
        // music is on. When music is off it stops whatever is playing.
        if (GameManager.gameManagerInstace.isMusicOn)
        {
            musicAudioSource.clip = startBgMusic;
            musicAudioSource.Play();
        }
        else
        {
            musicAudioSource.Stop();
        }
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBgMusic()
    {
        if (GameManager.gameManagerInstace.isMusicOn)
        {
            // Idel plays the start music, Game plays a random track and GameEnd stops the music. A
            // state not listed leaves playback as it is.
            switch(GameManager.gameManagerInstace.gameState)
            {
                case enGameStatus.Idel:
                    musicAudioSource.clip = startBgMusic;
                    musicAudioSource.Play();
                    break;

                case enGameStatus.Game:
                    // The int overload of Random.Range excludes its upper bound, so with 3 tracks
                    // the index is 0, 1 or 2.
                    int tempIndex = Random.Range(0, gameBgMusicList.Count);
                    musicAudioSource.clip = gameBgMusicList[tempIndex];
                    musicAudioSource.Play();
                    break;

                case enGameStatus.GameEnd:
                    musicAudioSource.Stop();
                    break;
            }          
        }
        else
        {
            musicAudioSource.Stop();
        }
    }
    /// <summary>
    /// 显示背景音乐变弱的关键帧
    /// </summary>
    private void ShowWeakenMusicCor(float weakTime)
    {

        // Stopping the earlier coroutine before its restore step means rapid effects extend the
        // dip. For example, two clicks 0.6 s apart keep the music low until 1 s after the second
        // click.
        if (weakenMusicCor != null)
        {
            StopCoroutine(weakenMusicCor);
        }
        weakenMusicCor = StartCoroutine(WeakenMusicVolume(weakTime));
    }
    /// <summary>
    /// 背景音乐变弱的关键帧
    /// </summary>
    IEnumerator WeakenMusicVolume(float weakTime)
    {
        // DOTween.To returns at once, so the 0.2 s fade runs during the wait. The music sits at
        // 0.25 until weakTime has passed since the start, then fades back to 0.5 over 0.2 s.
        DOTween.To(() => musicAudioSource.volume, x => musicAudioSource.volume = x, 0.25f, 0.2f);
        yield return new WaitForSeconds(weakTime);
        DOTween.To(() => musicAudioSource.volume, y => musicAudioSource.volume = y, 0.5f, 0.2f);
    }
}
