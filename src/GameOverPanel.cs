/*
 * Fills the end-of-round panel from the game panel's current level config, score and pass time,
 * animates up to three stars, and updates the saved best time for the level.
 * GameManager.DoGameOver activates this panel and chooses the pass or lose group before calling
 * RefreshGameoverPanelData. The three buttons return to the level list, replay the same level, or
 * move to the next one, and each hides this panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour
{
    public Text gameOverlevelText;
    public Text rubikCountText;
    public Text EliminateCountText;
    public Text finallyScoreText;
    public GameObject passGroupGo;
    public GameObject loseGroupGo;
    public Text passLevelTimeText;
    public Text recordTimeText;
    public List<Image> gameoverStarList = new List<Image>();

    public Coroutine refreshGameoverStarCor;

    public Sprite gameoverStarOnSp;
    public Sprite gameoverStarOffSp;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void RefreshGameoverPanelData()
    {
        // The star coroutine starts first and runs over later frames, while the texts below are
        // filled in this frame.
        ShowRefreshGameoverStarAni();

        gameOverlevelText.text = "Rubik: " + GameManager.gameManagerInstace.gamePanel.currentLevelConfigData[0] +
            " Eliminate: " + GameManager.gameManagerInstace.gamePanel.currentLevelConfigData[1] +
            " " + GameManager.gameManagerInstace.gamePanel.currentScore + "/" + GameManager.gameManagerInstace.gamePanel.totalMahjongCount;
        rubikCountText.text = GameManager.gameManagerInstace.gamePanel.currentLevelConfigData[0].ToString();
        EliminateCountText.text = GameManager.gameManagerInstace.gamePanel.currentLevelConfigData[1].ToString();
        // percentCount is shown multiplied by 100, so 0.5 is displayed as 50%.
        finallyScoreText.text = GameManager.gameManagerInstace.gamePanel.finallyScoreGet + " (" + GameManager.gameManagerInstace.gamePanel.totalMahjongCount + "x" + GameManager.gameManagerInstace.gamePanel.percentCount * 100 + "%)";

        // Pass time is rounded up to whole seconds before it is compared with the stored record.
        int passTime = Mathf.CeilToInt(GameManager.gameManagerInstace.gamePanel.passTime);
        int recordTime = CommonDefine.GetLevelRecord(CommonDefine.currentLevel);
        passLevelTimeText.text = passTime.ToString();

        //如果本次记录比之前的快，刷新记录
        if (passTime > recordTime)
        {
            recordTimeText.text = recordTime.ToString();
        }
        else
        {
            // A time equal to or faster than the stored record overwrites it. In both branches the
            // label shows the record that was read before saving.
            recordTimeText.text = recordTime.ToString();
            CommonDefine.SaveLevelRecord(CommonDefine.currentLevel, passTime);
        }
    }

    void ShowRefreshGameoverStarAni()
    {
        // A star animation still running from an earlier refresh is stopped, so two coroutines
        // never write the same images.
        if(refreshGameoverStarCor != null)
        {
            StopCoroutine(refreshGameoverStarCor);
        }
        refreshGameoverStarCor = StartCoroutine(RefreshGameoverStarAni());
    }

    IEnumerator RefreshGameoverStarAni()
    {
        // All stars are reset to off first, so stars from an earlier round never remain.
        foreach(Image image in gameoverStarList)
        {
            image.sprite = gameoverStarOffSp;
        }

        // Thresholds are nested: config index 5 earns the first star, index 4 the second, index 3
        // the third, and each is checked only after the previous one passes. With 60, 45 and 30
        // and a pass time of 50, only one star lights, after 1 second.
        if (GameManager.gameManagerInstace.gamePanel.passTime <= GameManager.gameManagerInstace.gamePanel.currentLevelConfigData[5])
        {
            yield return new WaitForSeconds(1f);
            gameoverStarList[0].sprite = gameoverStarOnSp;
            GameManager.gameManagerInstace.audioManager.PlaystarGetAudio();
            if (GameManager.gameManagerInstace.gamePanel.passTime <= GameManager.gameManagerInstace.gamePanel.currentLevelConfigData[4])
            {
                yield return new WaitForSeconds(0.5f);
                gameoverStarList[1].sprite = gameoverStarOnSp;
                GameManager.gameManagerInstace.audioManager.PlaystarGetAudio();
                if (GameManager.gameManagerInstace.gamePanel.passTime <= GameManager.gameManagerInstace.gamePanel.currentLevelConfigData[3])
                {
                    yield return new WaitForSeconds(0.5f);
                    gameoverStarList[2].sprite = gameoverStarOnSp;
                    GameManager.gameManagerInstace.audioManager.PlaystarGetAudio();
                }
            }
        }      
    }

    public void OnHomeButtonClick()
    {
        // Level buttons are refreshed so a new record or star count is visible on return.
        GameManager.gameManagerInstace.startPanel.levelSelectButtonScroll.RefreshAllSelectButtonData();
        GameManager.gameManagerInstace.settingPanel.ShrinkSettingGroup();
        GameManager.gameManagerInstace.gamePanel.gameObject.SetActive(false);
        GameManager.gameManagerInstace.startPanel.gameObject.SetActive(true);
        GameManager.gameManagerInstace.startPanel.ShowTitleAni();
        GameManager.gameManagerInstace.audioManager.PlaybuttonAudio();
        GameManager.gameManagerInstace.gameState = enGameStatus.Idel;
        GameManager.gameManagerInstace.audioManager.PlayBgMusic();
        gameObject.SetActive(false);
    }

    public void OnRestartButtonClick()
    {
        GameManager.gameManagerInstace.gamePanel.gameObject.SetActive(true);
        // DoGameStart reads CommonDefine.currentLevel unchanged, so the same level replays.
        GameManager.gameManagerInstace.DoGameStart();
        gameObject.SetActive(false);
    }

    public void OnNextLevelButtonClick()
    {
        // Levels wrap from 55 back to 1, and the new level is saved before the round starts.
        CommonDefine.currentLevel++;
        if(CommonDefine.currentLevel > 55)
        {
            CommonDefine.currentLevel = 1;
        }

        CommonDefine.SaveCurrentLevel();
        GameManager.gameManagerInstace.gamePanel.gameObject.SetActive(true);
        GameManager.gameManagerInstace.DoGameStart();
        gameObject.SetActive(false);
    }
}
