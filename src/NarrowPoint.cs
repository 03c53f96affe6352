using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Press-and-hold control: the narrow animation runs only while a pointer stays down on this
/// object.
/// </summary>
public class NarrowPoint : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        GameManager.gameManagerInstace.gamePanel.ShowNarrowAni();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        GameManager.gameManagerInstace.gamePanel.StopNarrowAni();
    }
}
