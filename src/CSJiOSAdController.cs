/*
 * iOS counterpart of the Android bridge. The extern functions come from the app's statically
 * linked native code through DllImport("__Internal"). The enum overload of InitAd maps ad types to
 * integer codes. Reward callbacks are stored in fields for DoRewardVerify, DoNotRewardVerify and
 * DoNoRewardVideoAd to run later, and the component lives on a GameObject created on first use.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class CSJiOSAdController : MonoBehaviour
{
    static CSJiOSAdController CSJiOSAdControllerInsta;
    //所有回调都需要播放广告的对象进行记录赋值
    public AdCallBack doUserReward, doNoUserReward, doNoRewardVedioAd;
    #region 穿山甲调用
    /// <summary>
    /// Native entry that takes the integer type code; the enum overload below reaches it by
    /// choosing the int argument types.
    /// </summary>
    [DllImport("__Internal")]
    extern static public void InitAd(int adType, string appId, string adId);

    [DllImport("__Internal")]
    extern static public void ShowInterstitialAd();

    [DllImport("__Internal")]
    extern static public void ShowRewarded();
    #endregion

    public static CSJiOSAdController GetAdController()
    {
        if (CSJiOSAdControllerInsta == null)
        {
            GameObject adControllerInstaGo = new GameObject();
            adControllerInstaGo.name = "CSJiOSAdController";
            CSJiOSAdControllerInsta = adControllerInstaGo.AddComponent<CSJiOSAdController>();
        }
        return CSJiOSAdControllerInsta;
    }

    #region OC通讯
    /// <summary>
    /// 广告初始化方法
    /// </summary>
    public void InitAd(enAdType adType, string appId, string adUnitId)
    {
        // Banner, Interstitial and Rewarded map to 0, 1 and 2; FullScreenAd and any other value
        // make no native call.
        switch (adType)
        {
            case enAdType.Banner:
                InitAd(0, appId, adUnitId);
                break;
            case enAdType.Interstitial:
                InitAd(1, appId, adUnitId);
                break;
            case enAdType.Rewarded:
                InitAd(2, appId, adUnitId);
                break;
            case enAdType.FullScreenAd:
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
        // Kept before ShowRewarded, so the native result that arrives through the Do methods below
        // reaches this caller's callbacks.
        this.doUserReward = doUserReward;
        this.doNoUserReward = doNoUserReward;
        this.doNoRewardVedioAd = doNoRewardVedioAd;
        ShowRewarded();
    }

    //播放插屏
    public void ShowInteractionAd()
    {
        ShowInterstitialAd();
    }

    public void ShowFullScreenAd()
    {
    }

    //仅仅移除banner
    public void StopBanner()
    {
    }
    #endregion

    #region 穿山甲回调 
    #region 奖励验证结果回调
    /// <summary>
    /// Each Do method checks for null first, so a show started with a null callback just ignores
    /// that outcome.
    /// </summary>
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
