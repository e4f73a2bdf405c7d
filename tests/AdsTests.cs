using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    static AdManager ads => AdManager.instance;
    static AdNetwork adMob => Find<Prime31AdMobNetwork>("Prime31AdMobNetwork");
    static AdNetwork chartboost => Find<Prime31ChartboostNetwork>("Prime31ChartboostNetwork");
    int shown, ignored;

    /// <summary>
    /// xUnit builds a new instance for each test, so both counters start at zero and the listeners
    /// are added once per test.
    /// </summary>
    public AdsTests()
    {
        ads.OnShowInterstitalSucceeded.AddListener(() => shown++);
        ads.OnShowInterstitalIgnored.AddListener(() => ignored++);
    }

    [Fact]
    public void AnInterstitialShowsByCountAndTimerOnTheReadyNetworkOfHighestPriority()
    {
        // Five calls in a row, then five seconds since the last one: the sixth shows.
        for (int i = 0; i < 5; i++) ads._ShowInterstitial();
        Assert.Equal((0, 5), (shown, ignored));
        Host.Run(5);
        string output = Output(ads._ShowInterstitial);
        Assert.Equal(1, shown);
        Assert.Contains("AdMob: interstitial shown", output);
        Assert.Equal(0, ads.interstitialCounter);

        // AdMob showed and must fetch again; with equal priority the network shown less goes first.
        Assert.Same(chartboost, ads.GetNextInterstitialNetwork());
        // Once cached again, AdMob is chosen over Chartboost by priority. Setting the two
        // priorities equal hands the choice back to Chartboost.
        ads.CacheInterstitial();
        Assert.Same(adMob, ads.GetNextInterstitialNetwork());
        chartboost.priority = adMob.priority;
        Assert.Same(chartboost, ads.GetNextInterstitialNetwork());

        // After the longest wait, one call is enough.
        Host.Run(5);
        ads._ShowInterstitial();
        Assert.Equal(1, shown);
        // Five seconds was not long enough, so shown stays 1. With the longest wait set to 10 s,
        // ten seconds lets a single call show, and Chartboost serves it.
        ads.interstitialMaxTimerFrequency = 10;
        Host.Run(10);
        Assert.Contains("Chartboost: interstitial shown", Output(ads._ShowInterstitial));
        Assert.Equal(2, shown);
    }

    [Fact]
    public void InterstitialsAreIgnoredWithAdsOff()
    {
        ads.enableAds = false;
        ads.ShowInterstitialImmediate();
        Assert.Equal((0, 1), (shown, ignored));
        Assert.DoesNotContain("interstitial shown", Output(() => { Escape(); Host.Broadcast("OnApplicationPause", true); }));
        ads.enableAds = true;
        ads.ShowInterstitialImmediate();
        Assert.Equal(1, shown);
    }

    [Fact]
    public void InterstitialsShowOnStartOnEscapeAndOnPause()
    {
        Assert.Contains("Chartboost: interstitial shown", Output(() => Restart(() => chartboost.showInterstitialOnStart = true)));
        Assert.DoesNotContain("interstitial shown", Output(Escape));
        ads.CacheInterstitial();
        Assert.Contains("Chartboost: interstitial shown", Output(Escape));
        Assert.Contains("AdMob: interstitial shown", Output(() => Host.Broadcast("OnApplicationPause", true)));
        Assert.DoesNotContain("interstitial shown", Output(() => Host.Broadcast("OnApplicationPause", false)));
    }

    [Fact]
    public void TheBannerShowsAtStartAndARemoteValueHidesIt()
    {
        Assert.Contains("AdMob: banner ca-app-pub-0000000000000000/1111111111 shown", Output(() => Restart()));
        ObscuredPrefs.SetString("ADMOB_PRIORITY", "5");
        ObscuredPrefs.SetString("ADMOB_ENABLE_BANNER", "false");
        Assert.Contains("AdMob: banner hidden", Output(adMob.UpdateFromRemoteConfig));
        chartboost.UpdateFromRemoteConfig();
        Assert.Equal((5, 1), (adMob.priority, chartboost.priority));
    }
}
