using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one group's level buttons; the scroll refresh walks this list.
/// </summary>
public class OrderGroup : MonoBehaviour
{
    public RectTransform starBgRect;
    public RectTransform orderBgRect;
    public List<LevelSelect> thisOrderLevelButtonList = new List<LevelSelect>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
