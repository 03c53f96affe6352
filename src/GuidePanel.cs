/*
 * Starts the first level from the guide's start button.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuidePanel : MonoBehaviour
{
    public Image guideHandImg;
    public LevelSelect levelOneButton;

    public GameObject thisStartButtonGo;
    public Image guideBgImg;

    void Start()
    {
        
    }

    
    void Update()
    {
        
    }

    public void OnGameStartButtonClick()
    {
        levelOneButton.OnLevelSelectButtonClick();
        // Turning off raycasts on the backdrop lets later touches pass through it to the game.
        guideBgImg.raycastTarget = false;
        thisStartButtonGo.SetActive(false);
    }
}
