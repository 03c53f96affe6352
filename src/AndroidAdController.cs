/*
 * Passes ad requests to the current Android activity through JNI. A GameObject created on first
 * use carries this component, Awake caches the activity, and each public call invokes a Java
 * method on it. Reward callbacks given to ShowRewardVideoAd are kept in fields and run later when
 * DoRewardVerify, DoNotRewardVerify or DoNoRewardVideoAd is called on the component.
 */
using UnityEngine;

public class AndroidAdController : MonoBehaviour
{
    static AndroidAdController csjAdControllerInsta;

    //所有回调都需要播放广告的对象进行记录赋值
    public AdCallBack doUserReward, doNoUserReward, doNoRewardVedioAd;
    public static AndroidAdController GetAdController()
    {
        // The first call builds the host GameObject. AddComponent runs Awake at once, so mJo is
        // set before any method below uses it.
        if (csjAdControllerInsta == null)
        {
            GameObject adControllerInstaGo = new GameObject();
            adControllerInstaGo.name = "CSJAdController";
            csjAdControllerInsta = adControllerInstaGo.AddComponent<AndroidAdController>();
        }
        return csjAdControllerInsta;
    }

    //与Android通讯，建立联系
    private static AndroidJavaClass mJc;
    private static AndroidJavaObject mJo;

    private void Awake()
    {
        // The activity is read from the static currentActivity field of the UnityPlayer class, and
        // every method in the ad region calls into this object.
        mJc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        mJo = mJc.GetStatic<AndroidJavaObject>("currentActivity");
    }
    private void Start()
    {
    }

    private void Update()
    {
    }

    #region 安卓穿山甲
    //初始化
    public void InitAd(enAdType adType, string appId, string adUnitId)
    {
        // Each listed type is sent as its own string code together with both ids; any other value
        // sends nothing.
        switch (adType)
        {
            case enAdType.Banner:
                mJo.Call("InitAd","1", appId, adUnitId);
                break;
            case enAdType.Interstitial:
                mJo.Call("InitAd","2", appId, adUnitId);
                break;
            case enAdType.Rewarded:
                mJo.Call("InitAd","3", appId, adUnitId);
                break;
            case enAdType.FullScreenAd:
                mJo.Call("InitAd","4", appId, adUnitId);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// 播放奖励视频
    /// </summary>
    /// <param name="doUserReward">播放完成后的回调</param>
    /// <param name="doNoUserReward">没有观看奖励视频就退出的回调</param>
    /// <param name="doNoRewardVedioAd">没有奖励视频的回调</param>
    public void ShowRewardVideoAd(AdCallBack doUserReward, AdCallBack doNoUserReward, AdCallBack doNoRewardVedioAd)
    {
        // Stored before the Java call, so a result that comes back for this show runs these
        // callbacks; a later show replaces them.
        this.doUserReward = doUserReward;
        this.doNoUserReward = doNoUserReward;
        this.doNoRewardVedioAd = doNoRewardVedioAd;
        mJo.Call("ShowRewardVideoAd");
    }

    //播放插屏
    public void ShowInteractionAd()
    {
        mJo.Call("ShowInteractionAd");
    }

    public void ShowFullScreenAd()
    {
        mJo.Call("ShowFullScreenVideoAd");
    }

    //仅仅移除banner
    public void StopBanner()
    {
        mJo.Call("StopBanner");
    }
    #endregion


    #region 安卓穿山甲回调
    #region 奖励验证结果回调
    public void DoRewardVerify()
    {
        if (doUserReward != null)
        {
            doUserReward();
        }
    }

    public void DoNotRewardVerify()
    {
        if (doNoUserReward != null)
        {
            doNoUserReward();
        }
    }
    #endregion

    //没有奖励视频
    public void DoNoRewardVideoAd()
    {
        if (doNoRewardVedioAd != null)
        {
            doNoRewardVedioAd();
        }
    }
    #endregion
}
