/*
 * One level button in the level-select list. It reads its level number from its GameObject name,
 * looks up that level's config row and saved record, and shows the record time, lock state and up
 * to three stars. Clicking it stores the level as current and starts a round.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour
{
    [HideInInspector]
    public List<int> thisLevelConfigData = new List<int>();
    public Text clearUpCountText;
    public Text RecordTimeText;
    public List<Image> levelStarList = new List<Image>();

    int thisLevelCount;
    int thisLevelRecord;

    public RectTransform rectTransform;

    public Sprite lockSprite;
    public Sprite UnLockSprite;
    public Image image;

    void Awake()
    {
        // The GameObject name must parse as an integer or int.Parse throws. The name "1" maps to
        // levelItemList[0].
        thisLevelCount = int.Parse(gameObject.name);
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void RefreshThisLevelDataShow()
    {
        thisLevelConfigData = GameManager.gameManagerInstace.gamePanel.levelItemList[thisLevelCount - 1];

        clearUpCountText.text = thisLevelConfigData[1].ToString();
        thisLevelRecord = CommonDefine.GetLevelRecord(thisLevelCount);

        RefreshLevelRecordText(thisLevelRecord);
        RefreshLevelStar();
    }

    void RefreshLevelRecordText(float record)
    {
        // A record below config index 6 counts as cleared: the time and the unlock sprite are
        // shown. Otherwise the time is hidden.
        if(record < thisLevelConfigData[6])
        {
            RecordTimeText.text = thisLevelRecord.ToString() + "s";
            RecordTimeText.gameObject.SetActive(true);
            image.sprite = UnLockSprite;
        }
        else
        {
            RecordTimeText.gameObject.SetActive(false);
            image.sprite = lockSprite;
        }
    }

    void RefreshLevelStar()
    {
        // Inside the loops, image is the loop variable and hides the image field. The field is set
        // to the lock sprite here and replaced only if the record passes the index-6 check. Star
        // thresholds match the game-over panel: indices 5, 4 and 3 give one, two and three stars.
        image.sprite = lockSprite;
        foreach (Image image in levelStarList)
        {
            image.sprite = GameManager.gameManagerInstace.gamePanel.starOffSprite;
            image.gameObject.SetActive(false);
        }

        if (thisLevelRecord < thisLevelConfigData[6])
        {
            image.sprite = UnLockSprite;
            foreach (Image image in levelStarList)
            {
                image.gameObject.SetActive(true);
            }

            if (thisLevelRecord <= thisLevelConfigData[5])
            {
                levelStarList[0].sprite = GameManager.gameManagerInstace.gamePanel.starOnSprite;

                if (thisLevelRecord <= thisLevelConfigData[4])
                {
                    levelStarList[1].sprite = GameManager.gameManagerInstace.gamePanel.starOnSprite;

                    if (thisLevelRecord <= thisLevelConfigData[3])
                    {
                        levelStarList[2].sprite = GameManager.gameManagerInstace.gamePanel.starOnSprite;
                    }
                }
            }
        }
    }

    public void OnLevelSelectButtonClick()
    {
        // The level is saved before DoGameStart, so it is already current when the round is built.
        CommonDefine.currentLevel = thisLevelCount;
        CommonDefine.SaveCurrentLevel();
        GameManager.gameManagerInstace.settingPanel.ShrinkSettingGroup();
        GameManager.gameManagerInstace.startPanel.StopTitleAni();
        GameManager.gameManagerInstace.DoGameStart();
    }
}
