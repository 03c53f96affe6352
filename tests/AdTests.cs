/*
 * Tests the ad layer and Game Center through their effects on the log that Game captures, plus one
 * test that reads native output from standard output. AdController relays inits and shows to the
 * Android activity; duplicate or unsupported inits only log errors. The Admob controller logs a
 * load, show and reload chain. The iOS controller prints its calls, and the handed callbacks run
 * only when its Do methods are called. The shared calls string records which callbacks ran and in
 * what order; xUnit builds a new test class instance per test, so it starts empty each time.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using UnityEngine;
using Xunit;

public class AdTests
{
    /// <summary>
    /// Splits the captured log into lines, keeps those that begin with the prefix, and strips the
    /// prefix and every double quote, so a logged call reads as InitAd(1, app, Banner).
    /// </summary>
    static string[] Lines(Game g, string prefix) => g.log.ToString().Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length).Replace("\"", "")).ToArray();

    static string[] Activity(Game g) => Lines(g, "Android com.unity3d.player.UnityPlayer.currentActivity.");

    string calls = "";
    void Reward() => calls += "reward,";
    void NoReward() => calls += "no,";
    void NoAd() => calls += "none";

    [Fact]
    public void AdControllerInitsEachAdOnceAndShowsThroughTheAndroidActivity()
    {
        using (Game g = new Game())
        {
            AdController ads = AdController.adControllerInsta = new AdController();
            // The launch inside Game already logs its own activity calls, so the log is cleared to
            // match only the calls made here.
            g.log.GetStringBuilder().Clear();
            // The unit argument is the type's name, so each logged InitAd line shows which ad type
            // it came from.
            foreach (enAdType type in Enum.GetValues<enAdType>())
                ads.InitAd(enSDKType.CSJ, type, "app", type.ToString());
            // Each of these three inits is refused with one error line, in this order: a second
            // Banner, a repeated CSJ Rewarded, and Admob on Android. None of them reaches the
            // activity.
            ads.InitAd(enSDKType.Admob, enAdType.Banner, "app", "b2");
            ads.InitAd(enSDKType.CSJ, enAdType.Rewarded, "app", "r2");
            ads.InitAd(enSDKType.Admob, enAdType.Interstitial, "app", "i2");
            ads.ShowInterstitialAd();
            ads.ShowFullScreenAd();
            ads.StopBanner();
            // Only the reward callback has run after the show. The other two handed callbacks are
            // kept and run when the Android controller's no-reward and no-video paths are called
            // directly below.
            ads.ShowRewardBasedVideoAd(Reward, NoReward, NoAd);
            Assert.Equal("reward,", calls);
            AndroidAdController.GetAdController().DoNotRewardVerify();
            AndroidAdController.GetAdController().DoNoRewardVideoAd();
            Assert.Equal("reward,no,none", calls);
            // The activity sees only the four first inits and then the shows and the stop, in call
            // order.
            Assert.Equal(new[]
            {
                "InitAd(1, app, Banner)", "InitAd(2, app, Interstitial)", "InitAd(3, app, Rewarded)",
                "InitAd(4, app, FullScreenAd)", "ShowInteractionAd()", "ShowFullScreenVideoAd()", "StopBanner()", "ShowRewardVideoAd()"
            }, Activity(g));
            Assert.Equal(new[] { "Banner被重复初始化，只能选择一种Banner", "重复初始化，sdkType=CSJ,adType=Rewarded", "安卓端只支持穿山甲，不支持admob" }, Lines(g, "Error: "));
        }
    }

    [Fact]
    public void AdmobLoadsShowsRewardsAndReloads()
    {
        // AdmobController is one per process and may init each type once: only here.
        using (Game g = new Game())
        {
            AdmobController admob = AdmobController.GetAdController();
            admob.InitAd(enAdType.Banner, "app", "banner-unit");
            admob.InitAd(enAdType.Interstitial, "app", "inter-unit");
            // The handler lines below show that each ad is loaded again right after it closes: the
            // interstitial opens, closes and loads once more, and the rewarded video does the same
            // after its coins reward.
            Assert.True(admob.ShowInterstitialAd());
            admob.InitAd(enAdType.Rewarded, "app", "reward-unit");
            Assert.True(admob.ShowRewardBasedVideoAd(Reward, NoReward, NoAd));
            Assert.Equal("reward,", calls);
            // Time.timeScale is 1 once the rewarded video has closed.
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("GoogleMobileAds BannerView loaded: banner-unit\n", g.log.ToString());
            Assert.Equal(new[]
            {
                "InterstitialAdLoaded", "InterstitialAdAdOpening", "InterstitialAdClosed", "InterstitialAdLoaded", "RewardBasedVideoAdLoaded",
                "RewardBasedVideoAdOpening", "RewardBasedVideoAdStarted", "RewardBasedVideoAdRewarded: coins", "RewardBasedVideoAdCompleted",
                "RewardBasedVideoAdClosed", "RewardBasedVideoAdLoaded"
            }, Lines(g, "-----------------HandlerOn"));
        }
    }

    /// <summary>
    /// C library descriptor calls used to point descriptor 1 at a temp file and put it back
    /// afterwards.
    /// </summary>
    [DllImport("libc")] static extern int dup(int fd);
    [DllImport("libc")] static extern int dup2(int fd, int fd2);
    [DllImport("libc")] static extern int close(int fd);

    [Fact]
    public void IOSAdControllerReachesTheNativeSideAndRunsTheHandedCallbacks()
    {
        using (new Game())
        {
            CSJiOSAdController ios = CSJiOSAdController.GetAdController();
            string file = Path.GetTempFileName();
            // The native side prints to the process's standard output, so it is caught there.
            int stdout = dup(1);
            // Disposing the FileStream does not undo the redirection, because dup2 gave descriptor
            // 1 its own reference to the file.
            using (FileStream f = new FileStream(file, FileMode.Create))
                dup2((int)f.SafeFileHandle.DangerousGetHandle(), 1);
            try
            {
                foreach (enAdType type in Enum.GetValues<enAdType>())
                    ios.InitAd(type, "app", type.ToString());
                ios.ShowInteractionAd();
                ios.ShowRewardVideoAd(Reward, NoReward, NoAd);
            }
            finally
            {
                // Restoring in finally keeps a throwing call from leaving later output in the temp
                // file.
                dup2(stdout, 1);
                close(stdout);
            }
            // Every enAdType is passed, but only three InitAd lines appear, so the FullScreenAd
            // init prints nothing on this side.
            Assert.Equal("iOS InitAd(0, app, Banner)\niOS InitAd(1, app, Interstitial)\niOS InitAd(2, app, Rewarded)\n"
                + "iOS ShowInterstitialAd()\niOS ShowRewarded()\n", File.ReadAllText(file).Replace("\"", ""));
            // Showing runs no callback here; each one runs only when its Do method is called.
            Assert.Equal("", calls);
            ios.DoRewardVerify();
            ios.DoNotRewardVerify();
            ios.DoNoRewardVideoAd();
            Assert.Equal("reward,no,none", calls);
        }
    }

    [Fact]
    public void GameCenterReportsAndShowsScoresOnlyWhenSignedIn()
    {
        using (Game g = new Game())
        {
            // The board is this test's own: the stand-in keeps each board's best for the whole run.
            GameCenterController signedIn = g.gm.gameCenterController, notSignedIn = new GameObject("GC").AddComponent<GameCenterController>();
            Assert.True(signedIn.ReportScore(42, "test score"));
            Assert.False(notSignedIn.ReportScore(99, "test score"));
            Assert.False(notSignedIn.OpenPaiHang());
            // Only one HandleScoreReported line appears, so the report from the not-signed-in
            // controller never reaches the handler.
            Assert.Equal(new[] { ": success = True" }, Lines(g, "*** HandleScoreReported"));
            Assert.Empty(Lines(g, "Leaderboard "));
            Assert.True(signedIn.OpenPaiHang());
            Assert.Contains("test score: LocalPlayer 42", Lines(g, "Leaderboard "));
        }
    }

    class Client : IResponseInfoClient
    {
        public string GetMediationAdapterClassName() => "com.example.Adapter";
        public string GetResponseId() => "response-1";
        public override string ToString() => "client info";
    }

    [Fact]
    public void ResponseInfoAnswersFromItsClient()
    {
        // Each answer is taken from the client it wraps, including ToString.
        ResponseInfo info = new ResponseInfo(new Client());
        Assert.Equal("response-1", info.GetResponseId());
        Assert.Equal("com.example.Adapter", info.GetMediationAdapterClassName());
        Assert.Equal("client info", info.ToString());
    }
}
