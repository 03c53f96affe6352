/*
 * Central singleton that connects the start, game, setting, game-over and guide panels and moves
 * the game between the Idel, Game and GameEnd states. Awake loads the saved sound, vibration and
 * game data and sizes the UI. Start does one-time analytics and ad setup and may open the guide.
 * DoGameStart and DoGameOver bracket a round: the first builds the board and starts the countdown
 * coroutine, the second shows the pass or lose group, updates the saved ranking total and may show
 * an interstitial ad. Other components reach all of this through the static gameManagerInstace
 * field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Umeng;

public class GameManager : MonoBehaviour
{
    public GameCenterController gameCenterController;
    /// <summary>
    /// Time.time of the last interstitial; ShowChayeAds requires at least 10 seconds since this
    /// value.
    /// </summary>
    [HideInInspector]
    public float lastShowAdTime;
    /// <summary>
    /// Static, so the setup in Start runs once per process even if another GameManager instance
    /// appears later.
    /// </summary>
    public static bool isGameInit;

    public Text promptText;
    Coroutine promptCoroutine;

    public static GameManager gameManagerInstace;
    public StartPanel startPanel;
    public GamePanel gamePanel;
    public SettingPanel settingPanel;
    public GameOverPanel gameOverPanel;
    public AudioManager audioManager;
    public int animationCount;

    public enGameStatus gameState;

    public bool isVibrateOn = true;
    public bool isMusicOn = true;

    [HideInInspector]
    public Coroutine timeCutDownCor;

    [HideInInspector]
    public float buttonWidth;
    [HideInInspector]
    public float buttonHeight;

    public CanvasScaler canvasScaler;
    [HideInInspector]
    public float screenWidth;
    [HideInInspector]
    public float screenHeight;

    public GuidePanel guidePanel;

    private void Awake()
    {
        // The screen stays on during timed play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // A newer instance wins: the previous instance's GameObject is destroyed at once and the
        // static reference is pointed at this one, so calls reach the latest manager.
        if (gameManagerInstace == null)
        {
            gameManagerInstace = this;
        }
        else
        {
            DestroyImmediate(gameManagerInstace.gameObject);
            gameManagerInstace = this;
        }
        gameState = enGameStatus.Idel;

        // Saved preferences are applied to the flags and then mirrored on the setting panel
        // buttons before level data is read.
        isMusicOn = CommonDefine.IsOpenMusic();
        settingPanel.RefreshMusicButtonShow();

        gameManagerInstace.audioManager.isAudioOff = !CommonDefine.IsOpenAudio();
        settingPanel.RefreshAudioButtonShow();

        isVibrateOn = CommonDefine.IsOpenVibrate();
        settingPanel.RefreshVibrateButtonShow();

        CommonDefine.InitGameData();

        gamePanel.ReadGameItemList();

        UIAdaptation();

        gamePanel.InitClockTween();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (!isGameInit)
        {
            // Analytics and the interstitial ad SDK are initialised here, and the ad timer starts
            // from this moment.
            Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", CommonDefine.channelId.ToString());

            AdController.adControllerInsta.InitAd(enSDKType.CSJ, enAdType.Interstitial, "YOUR_CSJ_APP_ID", "YOUR_CSJ_AD_SLOT_ID");

            lastShowAdTime = Time.time;

            isGameInit = true;
        }

        startPanel.levelSelectButtonScroll.RefreshAllSelectButtonData();

        StartCoroutine(ShowGuidePanel());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// 為了屏幕在不同寬高比下統一體驗感，將遊戲橫向取長度為1080，根據縱向比例縮放，例如：
    /// 寬高比為720：1280的分辨率下，canvasscaler的參考分辨率為1080：1920，並設置MatchWidthorHeight為0（以寬度為基軸縮放）
    /// 在以上參考分辨率下 1080：1920 = 720：1280
    /// 若寬高比為900：1280的分辨率下，canvasscaler的參考分辨率為1080：1536（1920 * 900 / 1280 = 1080、1080 * 1280 / 900 = 1536），並設置MatchWidthorHeight為0（以寬度為基軸縮放）
    /// </summary>
    public void UIAdaptation()
    {
        // Compares the screen's aspect ratio with 1080:1920 without dividing. A wider screen, such
        // as 1280x720 (2457600 > 777600), matches height, and integer arithmetic gives screenWidth
        // = 1920*1280/720 = 3413. A taller screen, such as 1080x2400, matches width and gets
        // screenHeight = 2400.
        if(Screen.width * 1920 > 1080 * Screen.height)
        {
            canvasScaler.matchWidthOrHeight = 1f;
            screenWidth = 1920 * Screen.width / Screen.height;
            screenHeight = 1920f;
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 0f;
            screenWidth = 1080f;
            screenHeight = 1080 * Screen.height / Screen.width;
        }
        // The level scroll content is set to the computed width, so each 250-high grid row spans
        // the whole screen.
        startPanel.levelSelectButtonScroll.rectTransform.sizeDelta = new Vector2(screenWidth, 4320);
        startPanel.levelSelectButtonScroll.gridLayoutGroup.cellSize = new Vector2(screenWidth, 250f);
    }

    IEnumerator ShowGuidePanel()
    {
        if (!CommonDefine.IsGuideFinished())
        {
            // Guide progress is reset to step 0 whenever the guide is not finished, so an
            // interrupted guide starts over.
            CommonDefine.SaveGuideCount(0);

            guidePanel.gameObject.SetActive(true);

            // Waits until the end of the frame so the newly activated panel has been laid out
            // before the button position is read.
            yield return new WaitForEndOfFrame();

            gamePanel.isGuideShowOn = true;

            // The hand sits 60 world units below the level-one button.
            guidePanel.guideHandImg.transform.position = guidePanel.levelOneButton.transform.position - new Vector3(0, 60, 0);
            guidePanel.guideHandImg.gameObject.SetActive(true);
            guidePanel.guideBgImg.raycastTarget = true;
            guidePanel.thisStartButtonGo.SetActive(true);
        }
        else
        {
            guidePanel.gameObject.SetActive(false);
            gamePanel.isGuideShowOn = false;
        }
    }

    /// <summary>
    /// 根据level判断游戏开始生成几行几列的块
    /// </summary>
    public void DoGameStart()
    {
        // isLevelPass is cleared first, so DoGameOver shows the lose group unless it is set during
        // play.
        CommonDefine.isLevelPass = false;
        startPanel.gameObject.SetActive(false);
        gamePanel.gameObject.SetActive(true);
        gameState = enGameStatus.Game;
        gamePanel.CreatRubik();
        // The score is reset after the board is built, so the label starts at 0.
        gamePanel.currentScore = 0;
        gamePanel.currentScoreText.text = "得分: " + gamePanel.currentScore.ToString();

        ShowGameTimeCutDownAni();

        audioManager.PlayGameStartAudio();
        audioManager.PlayBgMusic();
    }

    /// <summary>
    /// 游戏结束后展示结束面板
    /// </summary>
    public void DoGameOver()
    {
        gameOverPanel.gameObject.SetActive(true);

        //如果获得了目标分数，展示win面板
        if (CommonDefine.isLevelPass)
        {
            audioManager.PlayPassAudio();
            gameOverPanel.passGroupGo.SetActive(true);
            gameOverPanel.loseGroupGo.SetActive(false);

            // Pass time is rounded up and added to the saved total. For example, 37.2 seconds adds
            // 38 before the total is saved and reported.
            CommonDefine.totalScoreInRank = Mathf.CeilToInt(gamePanel.passTime) + CommonDefine.GetTotalScoreInRank();
            CommonDefine.SaveTotalScoreInRank();

            Debug.Log("CommonDefine.totalScoreInRank = " + CommonDefine.totalScoreInRank);

            gameCenterController.ReportScore(CommonDefine.totalScoreInRank, "total score");
        }
        //否则展示lose界面
        else
        {
            audioManager.PlayFailAudio();
            gameOverPanel.passGroupGo.SetActive(false);
            gameOverPanel.loseGroupGo.SetActive(true);
        }

        gameOverPanel.RefreshGameoverPanelData();
        gameState = enGameStatus.GameEnd;
        audioManager.PlayBgMusic();
        CommonDefine.SaveGameCount();

        // The ad check runs after the game-over panel and saved data are updated.
        ShowChayeAds();
    }

    public void OnPingLunComplete(int p)
    {
        if (p == 0)
        {
            CommonDefine.SaveHaoPing();
        }
    }

    public void ShowChayeAds()
    {
        // Shows an interstitial only if ads are enabled and at least 10 seconds have passed since
        // the last one or since first init. A game over 8 seconds after that point is skipped.
        if(CommonDefine.isShowAd && Time.time - lastShowAdTime >= 10f)
        {
            AdController.adControllerInsta.ShowInterstitialAd();
            lastShowAdTime = Time.time;
        }
    }

    public void ShowPromptMessage(string text, bool isError = true)
    {
        promptText.text = text;
        if (isError)
        {
            promptText.color = new Color(1, 0, 0);
        }
        else
        {
            promptText.color = new Color(0, 1, 0);
        }

        // A running prompt is stopped so a new message restarts from the centre instead of two
        // coroutines moving the same text.
        if (promptCoroutine != null)
        {
            StopCoroutine(promptCoroutine);
        }
        promptCoroutine = StartCoroutine(ShowPrompt());
    }

    IEnumerator ShowPrompt()
    {
        promptText.gameObject.SetActive(true);
        promptText.transform.localPosition = Vector3.zero;

        float moveSpeed = 100f;
        Vector3 targetPosition = new Vector3(0, 200, 0);

        // MoveTowards lands exactly on the target, so the loop ends after about 2 seconds (200
        // units at 100 per second). It then hides the text and clears the handle.
        while (promptText.transform.localPosition != targetPosition)
        {
            promptText.transform.localPosition = Vector3.MoveTowards(promptText.transform.localPosition, targetPosition, moveSpeed * Time.deltaTime);

            yield return new WaitForEndOfFrame();
        }

        promptText.gameObject.SetActive(false);
        promptCoroutine = null;
    }

    public void ShowGameTimeCutDownAni()
    {
        // The old countdown and both clock tweens are halted before a new countdown starts, so a
        // replayed round never runs two timers.
        if (timeCutDownCor != null)
        {
            StopCoroutine(timeCutDownCor);
            gamePanel.minuteTween.Pause();
            gamePanel.secendTween.Pause();
        }
        timeCutDownCor = StartCoroutine(gamePanel.TimeCutDownAni());
    }

    public void StopGameTimeCutDownAni()
    {
        // Pauses both clock tweens and stops the coroutine; timeCutDownCor is left set.
        if (timeCutDownCor != null)
        {
            gamePanel.minuteTween.Pause();
            gamePanel.secendTween.Pause();
            StopCoroutine(timeCutDownCor);
        }
    }
}
