/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded video ads behind one shared
 * instance. InitAd stores the ad unit id for a type and loads that ad; the Load methods read the
 * id back from adUnitIds, so InitAd must run first for each type. The Show methods play a loaded
 * ad or return false, and the closed handlers load a new interstitial or rewarded ad so the next
 * show has one. A rewarded show stores three callbacks, and the Started, Rewarded and Closed
 * handlers share isVedioFinish to decide whether the reward or the no-reward callback runs.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobController
{
    /// <summary>
    /// One ad unit id per ad type, filled only by InitAd.
    /// </summary>
    Dictionary<enAdType, string> adUnitIds = new Dictionary<enAdType, string>();

    private static AdmobController admobControllerInsta = new AdmobController();

    private InterstitialAd interstitialAd;

    private RewardBasedVideoAd rewardBasedVideoAd;

    private BannerView bannerView;

    /// <summary>
    /// Set false when a rewarded video starts and true when the reward event fires; read on close
    /// to pick the no-reward path.
    /// </summary>
    private bool isVedioFinish;

    /// <summary>
    /// Callbacks from the latest ShowRewardBasedVideoAd call; each new call replaces them.
    /// </summary>
    private AdCallBack doUserReward, doNoUserReward, doNoRewardVedioAd;

    public static AdmobController GetAdController()
    {
        return admobControllerInsta;
    }

    #region 加载广告
    private void LoadBannerAd ()
    {
        // Adaptive banner at full screen width for the current orientation, anchored to the
        // bottom.
        AdSize adSize = AdSize.GetCurrentOrientationAnchoredAdaptiveBannerAdSizeWithWidth(AdSize.FullWidth);
        bannerView = new BannerView(adUnitIds[enAdType.Banner], adSize, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        bannerView.LoadAd(request);
        
    }
    /// <summary>
    /// Builds a fresh InterstitialAd each time, because the closed handler destroys the old one and
    /// calls this again; the handlers are attached to the new object.
    /// </summary>
    private void LoadInterstitialAd()
    {
        // Initialize an InterstitialAd.
        this.interstitialAd = new InterstitialAd(adUnitIds[enAdType.Interstitial]);
        // Called when an ad request failed to load.
        interstitialAd.OnAdFailedToLoad += this.HandlerOnInterstitialAdFailedToLoad;
        // Called when an ad is shown.
        interstitialAd.OnAdOpening += this.HandlerOnInterstitialAdOpening;
        // Called when an ad request has successfully loaded.
        interstitialAd.OnAdLoaded += this.HandlerOnInterstitialAdLoaded;
        // Called when the ad is closed.
        interstitialAd.OnAdClosed += this.HandlerOnInterstitialAdClosed;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        this.interstitialAd.LoadAd(request);
    }
    /// <summary>
    /// Reuses the rewardBasedVideoAd set in InitAd, so the Rewarded case must have run first; no
    /// handlers are attached here.
    /// </summary>
    private void LoadRewardBasedVideoAd()
    {
        
        // create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the rewarded video ad with the request.
        this.rewardBasedVideoAd.LoadAd(request, adUnitIds[enAdType.Rewarded]);
    }
    #endregion

    #region 初始化广告
    public void InitAd(enAdType adType, string appId, string adUnitId)
    {
        // Dictionary.Add throws on a type already present, so each type can be initialised only
        // once per run.
        adUnitIds.Add(adType, adUnitId);
        switch (adType)
        {
            case enAdType.Banner:
                LoadBannerAd();
                break;
            case enAdType.Interstitial:
                LoadInterstitialAd();
                break;
            case enAdType.Rewarded:
                // Get singleton reward based video ad reference.
                rewardBasedVideoAd = RewardBasedVideoAd.Instance;
                // Called when an ad request has successfully loaded.
                rewardBasedVideoAd.OnAdLoaded += admobControllerInsta.HandlerOnRewardBasedVideoAdLoaded;
                // Called when an ad request failed to load.
                rewardBasedVideoAd.OnAdFailedToLoad += admobControllerInsta.HandlerOnRewardBasedVideoAdFailedToLoad;
                // Called when an ad is shown.
                rewardBasedVideoAd.OnAdOpening += admobControllerInsta.HandlerOnRewardBasedVideoAdOpening;
                // Called when the ad starts to play.
                rewardBasedVideoAd.OnAdStarted += admobControllerInsta.HandlerOnRewardBasedVideoAdStarted;
                // Called when the ad is closed.
                rewardBasedVideoAd.OnAdClosed += admobControllerInsta.HandlerOnRewardBasedVideoAdClosed;
                // Called when the user should be rewarded for watching a video.
                rewardBasedVideoAd.OnAdRewarded += admobControllerInsta.HandlerOnRewardBasedVideoAdRewarded;
                // Called when the ad click caused the user to leave the application.
                rewardBasedVideoAd.OnAdLeavingApplication += admobControllerInsta.HandlerOnRewardBasedVideoAdLeavingApplication;
                // Called when the video has played to the end.
                rewardBasedVideoAd.OnAdCompleted += admobControllerInsta.HandlerOnRewardBasedVideoAdCompleted;
                LoadRewardBasedVideoAd();
                break;
            default:
                break;
        }
    }
    #endregion

    #region 显示广告
    //显示插屏广告
    public bool ShowInterstitialAd()
    {
        // interstitialAd is assigned only by InitAd with Interstitial, so that call must come
        // first.
        if (interstitialAd.IsLoaded())
        {
            interstitialAd.Show();
        }
        else
        {
            Debug.Log("没有可显示的广告");
            return false;
        }
        return true;
    }

    //显示奖励视频
    public bool ShowRewardBasedVideoAd(AdCallBack doUserReward, AdCallBack doNoUserReward, AdCallBack doNoRewardVedioAd)
    {
        // The callbacks are stored before the loaded check, so the handlers fired by this show use
        // them.
        this.doUserReward = doUserReward;
        this.doNoUserReward = doNoUserReward;
        this.doNoRewardVedioAd = doNoRewardVedioAd;

        if (rewardBasedVideoAd.IsLoaded())
        {
            rewardBasedVideoAd.Show();
        }
        else
        {
            // No ad is ready, so this reports it at once, starts a new load for a later call and
            // returns false.
            if (doNoRewardVedioAd != null)
            {
                doNoRewardVedioAd();
            }
            LoadRewardBasedVideoAd();
            return false;
        }
        return true;
    }

    public void StopBanner()
    {
    }
    #endregion

    #region 回调相关

    //回调只和信息有关（与Banner无关，Banner没有回调）
    #region Interstitial callback handlers
    public void HandlerOnInterstitialAdOpening(object sender, EventArgs args)
    {
        Debug.Log("-----------------HandlerOnInterstitialAdAdOpening");
    }

    public void HandlerOnInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("-----------------HandlerOnInterstitialAdFailedToLoad");

    }

    public void HandlerOnInterstitialAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("-----------------HandlerOnInterstitialAdLoaded");

    }

    public void HandlerOnInterstitialAdClosed(object sender, EventArgs args)
    {
        Debug.Log("-----------------HandlerOnInterstitialAdClosed");
        // The used interstitial is released and a new one is loaded, so the next
        // ShowInterstitialAd has one.
        interstitialAd.Destroy();
        LoadInterstitialAd();
    }
    #endregion
    #region admob奖励视频回调
    public void HandlerOnRewardBasedVideoAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("-----------------HandlerOnRewardBasedVideoAdLoaded");
    }

    public void HandlerOnRewardBasedVideoAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("-----------------HandlerOnRewardBasedVideoAdFailedToLoad");

    }

    public void HandlerOnRewardBasedVideoAdOpening(object sender, EventArgs args)
    {
        Debug.Log("-----------------HandlerOnRewardBasedVideoAdOpening");
    }
    public void HandlerOnRewardBasedVideoAdStarted(object sender, EventArgs args)
    {
        //进行暂停
        Time.timeScale = 0;
        // Game time stays paused at timeScale 0 until the closed handler sets it back to 1;
        // resetting the flag here clears the result of any earlier video.
        isVedioFinish = false;
        Debug.Log("-----------------HandlerOnRewardBasedVideoAdStarted");
    }

    public void HandlerOnRewardBasedVideoAdClosed(object sender, EventArgs args)
    {
        Time.timeScale = 1;

        // Worked case: the video starts and the flag is false, then the user closes early, no
        // reward event fires, and this branch runs doNoUserReward. If the reward event came first,
        // the flag is true and only doUserReward has run.
        if (isVedioFinish == false)
        {
            if (doNoUserReward != null)
            {
                doNoUserReward();
            }
        }
        Debug.Log("-----------------HandlerOnRewardBasedVideoAdClosed");
        // Reloads after each close so a later show finds an ad ready.
        LoadRewardBasedVideoAd();
    }

    public void HandlerOnRewardBasedVideoAdRewarded(object sender, Reward args)
    {
        Debug.Log("-----------------HandlerOnRewardBasedVideoAdRewarded: " + args.Type);
        // Set before the user callback runs, so a close that follows sees true and skips
        // doNoUserReward.
        isVedioFinish = true;
        if (doUserReward != null)
        {
            doUserReward();
        }
    }

    public void HandlerOnRewardBasedVideoAdLeavingApplication(object sender, EventArgs args)
    {
        Debug.Log("-----------------HandlerOnRewardBasedVideoAdLeavingApplication");
    }

    public void HandlerOnRewardBasedVideoAdCompleted(object sender, EventArgs args)
    {
        Debug.Log("-----------------HandlerOnRewardBasedVideoAdCompleted");
    }
    #endregion

    #endregion
}
