// Stand-in for the outside glow effect script on the mahjong prefab: nothing is drawn, so it only
// keeps whether the glow is on.
using UnityEngine;

public class shaderGlow : MonoBehaviour
{
    public bool isGlowOn;

    public void lightOn() => isGlowOn = true;

    public void lightOff() => isGlowOn = false;
}
