/*
 * Gives a tile a reversible highlight: a paused horizontal scale tween and a shader glow, switched
 * on and off together.
 */
using UnityEngine;
using DG.Tweening;

public class MahjongInformation : MonoBehaviour
{
    public MeshRenderer thisMeshRender;
    public shaderGlow thisShaderGlow;
    [HideInInspector]
    public int thisMeshRenderIndex;

    private Tween thisMahjongScaleTween;
    void Start()
    {
        // Scales X to 3 over 0.5 s; kept alive and paused so Show and Stop can play it forward and
        // back any number of times.
        thisMahjongScaleTween = this.transform.DOScaleX(3f, 0.5f);
        thisMahjongScaleTween.SetAutoKill(false);
        thisMahjongScaleTween.Pause();
    }

    void Update()
    {
        
    }

    public void ShowMahjongScaleTween()
    {
        thisMahjongScaleTween.PlayForward();
        thisShaderGlow.lightOn();
    }

    public void StopMahjongScaleTween()
    {
        thisMahjongScaleTween.PlayBackwards();
        thisShaderGlow.lightOff();
    }
}
