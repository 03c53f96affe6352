/*
 * Holds the level-select scroll view, its grid and the order groups. GameManager resizes the rect
 * and grid, and RefreshAllSelectButtonData walks each group's buttons in list order so each button
 * re-reads its config and saved record.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectButtonScroll : MonoBehaviour
{
    public RectTransform rectTransform;
    public ScrollRect scrollRect;
    public GridLayoutGroup gridLayoutGroup;

    public List<OrderGroup> orderGroupList = new List<OrderGroup>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void RefreshAllSelectButtonData()
    {
        foreach(OrderGroup orderGroup in orderGroupList)
        {
            foreach (LevelSelect levelSelect in orderGroup.thisOrderLevelButtonList)
            {
                levelSelect.RefreshThisLevelDataShow();
            }
        }
    }
}
