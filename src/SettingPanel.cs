/*
 * Runs the settings drop-down and its toggles. Start builds four paused, reusable DOTween tweens,
 * and each open or close plays all four together, forward or backward, with isTweenShow tracking
 * which way they last ran. One tween animates xianShiCount, and every frame Update turns that
 * number into how many group entries are visible. The audio, music and vibrate buttons flip flags
 * on GameManager, redraw their on/off pictures and save the new value through CommonDefine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SettingPanel : MonoBehaviour
{
    public Transform settingButtonTra;
    public Transform settingGroupTra;
    public List<GameObject> settingGroupGoList = new List<GameObject>();

    /// <summary>
    /// Animated from 0 up to the entry count; entries whose index is below it are shown.
    /// </summary>
    private float xianShiCount = 0;
    private Tween settingButtonRotateTween;
    private Tween settingGroupMoveTween;
    private Tween buttonXianShiTween;
    private Tween settingGroupBgXianShiTween;
    /// <summary>
    /// True while the group is open or opening.
    /// </summary>
    private bool isTweenShow = false;

    public List<GameObject> audioPicList = new List<GameObject>();
    public List<GameObject> musicPicList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> vibratePicList = new List<GameObject>();

    public Image settingGroupBgImg;
    void Start()
    {
        // Blendable relative moves: the button turns 180 degrees and the group slides 810 units
        // down, both over 0.4 s, and playing them backwards undoes them.
        settingButtonRotateTween = settingButtonTra.DOBlendableLocalRotateBy(new Vector3(0, 0, -180f), 0.4f, RotateMode.Fast);
        settingButtonRotateTween.SetAutoKill(false);
        settingButtonRotateTween.Pause();

        settingGroupMoveTween = settingGroupTra.DOBlendableLocalMoveBy(new Vector3(0, -810f, 0), 0.4f, false);
        settingGroupMoveTween.SetAutoKill(false);
        settingGroupMoveTween.Pause();

        // The target is the entry count read here, so entries added to the list later are never
        // reached by the count.
        buttonXianShiTween = DOTween.To(() => xianShiCount, x => xianShiCount = x, settingGroupGoList.Count + 0f, 0.4f);
        buttonXianShiTween.SetAutoKill(false);
        buttonXianShiTween.Pause();

        // The background is 170 tall per entry, so three entries give 156 by 510; the fill starts
        // empty and grows to full alongside the other tweens.
        settingGroupBgImg.GetComponent<RectTransform>().sizeDelta = new Vector2(156, 170 * settingGroupGoList.Count);
        settingGroupBgImg.fillAmount = 0f;
        settingGroupBgXianShiTween = DOTween.To(() => settingGroupBgImg.fillAmount, a => settingGroupBgImg.fillAmount = a, 1f, 0.4f);
        settingGroupBgXianShiTween.SetAutoKill(false);
        settingGroupBgXianShiTween.Pause();
    }

    void Update()
    {
        for (int i = 0; i < settingGroupGoList.Count; i++)
        {
            // Worked example: with three entries and xianShiCount at 1.2 mid-tween, indices 0 and
            // 1 show and 2 hides; at 3 all show, and at 0 none do.
            if (i < xianShiCount)
            {
                settingGroupGoList[i].SetActive(true);
            }
            else
            {
                settingGroupGoList[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// 设置面板开启关闭
    /// </summary>
    public void OnSettingButtonClick()
    {
        // Clicks are ignored while the guide is showing.
        if (GameManager.gameManagerInstace.gamePanel.isGuideShowOn)
        {
            return;
        }
        GameManager.gameManagerInstace.audioManager.PlaybuttonAudio();
        // Each click reverses all four tweens, so a click mid-animation turns them back from where
        // they are.
        if (isTweenShow == false)
        {
            settingButtonRotateTween.PlayForward();
            settingGroupMoveTween.PlayForward();
            buttonXianShiTween.PlayForward();
            settingGroupBgXianShiTween.PlayForward();
            isTweenShow = true;
        }
        else
        {
            settingButtonRotateTween.PlayBackwards();
            settingGroupMoveTween.PlayBackwards();
            buttonXianShiTween.PlayBackwards();
            settingGroupBgXianShiTween.PlayBackwards();
            isTweenShow = false;
        }
    }

    public void OnRestoreButtonClick()
    {
        GameManager.gameManagerInstace.ShowPromptMessage("功能暂不可用！");
        Debug.Log("恢复广告按钮被点击");
        GameManager.gameManagerInstace.audioManager.PlaybuttonAudio();
    }

    public void OnRankingButtonClick()
    {
        GameManager.gameManagerInstace.audioManager.PlaybuttonAudio();
        GameManager.gameManagerInstace.ShowPromptMessage("排行榜功能暂不可用！");
    }

    public void OnPinglunButtonClick()
    {
        GameManager.gameManagerInstace.audioManager.PlaybuttonAudio();
        DialogController.ShowPingLun("YOUR_APP_STORE_ID", GameManager.gameManagerInstace.OnPingLunComplete);
    }
    public void OnAudioButtonClick()
    {
        GameManager.gameManagerInstace.audioManager.isAudioOff = !GameManager.gameManagerInstace.audioManager.isAudioOff;

        RefreshAudioButtonShow();
    }
    public void OnMusicButtonClick()
    {
        GameManager.gameManagerInstace.isMusicOn = !GameManager.gameManagerInstace.isMusicOn;
        RefreshMusicButtonShow();
    }
    public void OnVibrateButtonClick()
    {
        GameManager.gameManagerInstace.isVibrateOn = !GameManager.gameManagerInstace.isVibrateOn;
        RefreshVibrateButtonShow();
        // A single vibration confirms the setting, and only when it has just been turned on.
        if (GameManager.gameManagerInstace.isVibrateOn == true)
        {
            Handheld.Vibrate();
        }
    }

    public void RefreshAudioButtonShow()
    {
        // Index 1 is the "on" picture and index 0 the "off" one; the music and vibrate lists use
        // the same order.
        audioPicList[1].SetActive(!GameManager.gameManagerInstace.audioManager.isAudioOff);
        audioPicList[0].SetActive(GameManager.gameManagerInstace.audioManager.isAudioOff);
        // The saved value means "audio on", the inverse of isAudioOff.
        CommonDefine.SaveAudio(!GameManager.gameManagerInstace.audioManager.isAudioOff);
        GameManager.gameManagerInstace.audioManager.PlaybuttonAudio();
    }
    public void RefreshMusicButtonShow()
    {
        musicPicList[1].SetActive(GameManager.gameManagerInstace.isMusicOn);
        musicPicList[0].SetActive(!GameManager.gameManagerInstace.isMusicOn);
        CommonDefine.SaveMusic(GameManager.gameManagerInstace.isMusicOn);
        // PlayBgMusic runs after the flag change and the save, so it sees the new isMusicOn value.
        GameManager.gameManagerInstace.audioManager.PlayBgMusic();
    }
    public void RefreshVibrateButtonShow()
    {
        vibratePicList[1].SetActive(GameManager.gameManagerInstace.isVibrateOn);
        vibratePicList[0].SetActive(!GameManager.gameManagerInstace.isVibrateOn);
        CommonDefine.SaveVibrate(GameManager.gameManagerInstace.isVibrateOn);
    }

    /// <summary>
    /// 关闭设置面板
    /// </summary>
    public void ShrinkSettingGroup()
    {
        // Does nothing when the group is already closed, so calling it on any tap does not replay
        // the close.
        if (isTweenShow == true)
        {
            settingButtonRotateTween.PlayBackwards();
            settingGroupMoveTween.PlayBackwards();
            buttonXianShiTween.PlayBackwards();
            settingGroupBgXianShiTween.PlayBackwards();
            isTweenShow = false;
        }
    }

    /// <summary>
    /// 返回开始界面
    /// </summary>
    public void OnSettingHomeButtonClick()
    {
        // Level buttons are refreshed even when the player is already on the home page.
        GameManager.gameManagerInstace.startPanel.levelSelectButtonScroll.RefreshAllSelectButtonData();
        GameManager.gameManagerInstace.audioManager.PlaybuttonAudio();
        // Leaving a game stops the countdown, swaps the panels, restarts the title animation and
        // closes settings, then sets the state to Idel before the music starts.
        if (GameManager.gameManagerInstace.gameState != enGameStatus.Idel)
        {
            GameManager.gameManagerInstace.StopGameTimeCutDownAni();
            GameManager.gameManagerInstace.gamePanel.gameObject.SetActive(false);
            GameManager.gameManagerInstace.startPanel.gameObject.SetActive(true);
            GameManager.gameManagerInstace.startPanel.ShowTitleAni();
            ShrinkSettingGroup();
            GameManager.gameManagerInstace.gameState = enGameStatus.Idel;
            GameManager.gameManagerInstace.audioManager.PlayBgMusic();
        }
        else
        {
            GameManager.gameManagerInstace.ShowPromptMessage("已经处于主页！");
        }
    }
}
