/*
 * From Start, shakes this object's scale endlessly with DOTween, looping each 3-second shake
 * incrementally.
 */
using UnityEngine;
using DG.Tweening;

public class LightingAni : MonoBehaviour
{
    void Start()
    {
        transform.DOShakeScale(3f, 0.5f, 7, 300, true).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }

    void Update()
    {

    }
}
