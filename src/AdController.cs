/*
 * Front door for ad calls. InitAd keeps a record, per SDK, of the ad types already set up. It
 * rejects a second Banner from any SDK and any repeated SDK/type pair, and sends the rest to the
 * AndroidAdController singleton. The Show and Stop methods go straight to that singleton without
 * checking the record.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void AdCallBack();
public class AdController
{
    /// <summary>
    /// Shared instance, created when the class is first used.
    /// </summary>
    public static AdController adControllerInsta = new AdController();

    private Dictionary<enSDKType, List<enAdType>> adDatas = new Dictionary<enSDKType, List<enAdType>>();
    //初始化
    public void InitAd(enSDKType sdkType, enAdType adType, string appId, string adUnitId)
    {
        //  Banner同一时间只能初始化一个（方法被调用多次也不行）
        if (adType == enAdType.Banner)
        {
            foreach (KeyValuePair<enSDKType, List<enAdType>> item in adDatas)
            {
                if (item.Value.Contains(enAdType.Banner))
                {
                    Debug.LogError("Banner被重复初始化，只能选择一种Banner");
                    return;
                }
            }
        }

        // The pair is recorded before the Admob check below, so a rejected Admob call still blocks
        // a later call with the same pair.
        if (adDatas.ContainsKey(sdkType))
        {
            if (adDatas[sdkType].Contains(adType))
            {
                Debug.LogError("重复初始化，sdkType="+sdkType+",adType="+adType);
                return;
            }
            else
            {
                adDatas[sdkType].Add(adType);
            }
        }
        else
        {
            adDatas.Add(sdkType, new List<enAdType>() { adType });
        }

        // This branch is what keeps an Admob type from reaching the Android side, after it has
        // already been recorded.
        if (sdkType == enSDKType.Admob)
        {
            Debug.LogError("安卓端只支持穿山甲，不支持admob");
            return;
        }
        AndroidAdController.GetAdController().InitAd(adType,appId,adUnitId);
    }
    //显示插屏
    public void ShowInterstitialAd()
    {
        AndroidAdController.GetAdController().ShowInteractionAd();
    }

    //显示全屏视频
    public void ShowFullScreenAd()
    {
        AndroidAdController.GetAdController().ShowFullScreenAd();
    }

    //播放奖励视频（成功完成，返回成功，可能是延迟方式回调， 中途退出，返回未完成播放）
    public void ShowRewardBasedVideoAd(AdCallBack doUserReward, AdCallBack doNoUserReward, AdCallBack doNoRewardVedioAd)
    {
        AndroidAdController.GetAdController().ShowRewardVideoAd(doUserReward,doNoUserReward,doNoRewardVedioAd);
    }

    //关闭Banner
    public void StopBanner()
    {
        AndroidAdController.GetAdController().StopBanner();
    }
}
