// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api, GoogleMobileAds.Common), an ad
// service that is not here: a request loads at once, and Show raises what an ad raises when it is
// watched to the end, then closes. Nothing is shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    public interface IResponseInfoClient
    {
        string GetMediationAdapterClassName();
        string GetResponseId();
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public const int FullWidth = -1;
        public int Width { get; }
        AdSize(int width) { Width = width; }

        public static AdSize GetCurrentOrientationAnchoredAdaptiveBannerAdSizeWithWidth(int width)
        {
            // Only a width is kept here, with FullWidth turned into Screen.width; the plugin's
            // adaptive size also works out a banner height.
            return new AdSize(width == FullWidth ? Screen.width : width);
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>What every ad format shares: loading and the events of one showing.</summary>
    public abstract class Ad
    {
        protected bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        protected void Load(string adUnitId)
        {
            Debug.Log("GoogleMobileAds " + GetType().Name + " loaded: " + adUnitId);
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Destroy()
        {
            Debug.Log("GoogleMobileAds " + GetType().Name + " destroyed");
            loaded = false;
        }

        public void Show()
        {
            if (!loaded)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad loaded" });
                return;
            }
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Watch();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Watch() { }
    }

    public class BannerView : Ad
    {
        readonly string adUnitId;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) => Load(adUnitId);
    }

    public class InterstitialAd : Ad
    {
        readonly string adUnitId;
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) => Load(adUnitId);
    }

    public class RewardBasedVideoAd : Ad
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdStarted, OnAdCompleted, OnAdLeavingApplication;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => Load(adUnitId);

        protected override void Watch()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            // The reward is always one "coins" here; in the plugin the type and amount come from
            // the ad unit's settings.
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            OnAdCompleted?.Invoke(this, EventArgs.Empty);
        }
    }
}
