/*
 * Cycles spriteList on image at fps frames per second as a looping animation, starting again from
 * frame 0 each time the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ZAnimation : MonoBehaviour
{
    public Image image;
    public List<Sprite> spriteList = new List<Sprite>();
    public int fps = 30;
    void Start()
    {

    }

    void Update()
    {

    }
    private void OnEnable()
    {
       StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        float waitTime = 1f / fps;
        int currentIndex = 0;
        while (true)
        {
            image.sprite = spriteList[currentIndex++];
            yield return new WaitForSeconds(waitTime);
            // The wrap happens after the wait, so the last frame shows for a full interval. For
            // example, 3 sprites at 30 fps repeat every 0.1 s.
            if (currentIndex == spriteList.Count)
            {
                currentIndex = 0;
            }
        }
    }

}
