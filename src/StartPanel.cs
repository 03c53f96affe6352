/*
 * Home panel that loops a staggered shake of the title letters and closes the settings group when
 * pressed anywhere on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class StartPanel : MonoBehaviour, IPointerDownHandler
{
    public List<RectTransform> titleWordRectTraList = new List<RectTransform>();

    public LevelSelectButtonScroll levelSelectButtonScroll;

    Coroutine titleAnicor;

    void Start()
    {
        ShowTitleAni();
    }

    void Update()
    {
        
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        GameManager.gameManagerInstace.settingPanel.ShrinkSettingGroup();
    }

    public void OnRemoveAdsButtonClick()
    {
        DialogController.ShowDialog("去除广告功能暂时仅在iOS上可用，安卓玩家敬请期待！", "", "确 定");
        Debug.Log("去广告按钮被点击");
        GameManager.gameManagerInstace.audioManager.PlaybuttonAudio();
    }

    public void ShowTitleAni()
    {
        // Stopping the old coroutine first keeps only one title loop running when this is called
        // again, for example from the home button.
        if (titleAnicor != null)
        {
            StopCoroutine(titleAnicor);
        }
        titleAnicor = StartCoroutine(TitleAni());
    }
    public void StopTitleAni()
    {
        if (titleAnicor != null)
        {
            StopCoroutine(titleAnicor);
        }
    }
    IEnumerator TitleAni()
    {
        while (true)
        {
            for (int i = 0; i < titleWordRectTraList.Count; i++)
            {
                // Each letter shakes for 0.5 s and the next starts 0.3 s later, so four letters
                // take 1.2 s plus the 2 s pause in each cycle.
                titleWordRectTraList[i].DOShakeScale(0.5f, 0.8f, 0, 90f, true);
                yield return new WaitForSeconds(0.3f);
            }
            yield return new WaitForSeconds(2f);
        }
    }
}
