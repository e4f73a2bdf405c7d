/*
 * Tests the game's network paths: remote config fetched from a sheet and applied to ad settings,
 * failed loads leaving stored values alone, and analytics and Firebase hits logged as they are
 * sent. The requests finish asynchronously, so each test steps frames until the expected values or
 * log lines appear.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>With stubs/Web started on a free loopback port, and WWW_HOST pointing at it while each test runs.</summary>
public class WebTests : GameTest, IDisposable
{
    static readonly string host;

    /// <summary>
    /// Runs once for the class, so all its tests share one server, and Wait blocks until it is
    /// listening.
    /// </summary>
    static WebTests()
    {
        // Port 0 lets the system pick a free port, which is read back from Urls.
        var app = WebServices.Create("http://127.0.0.1:0");
        app.StartAsync().Wait();
        // Authority keeps the host and port without the scheme, the form WWW_HOST takes here.
        host = new Uri(app.Urls.First()).Authority;
    }

    // Set before GameTest's constructor builds the scene; the other tests run offline.
    readonly string online = PointAt(host);

    /// <summary>
    /// xUnit disposes each test's instance after that test runs, so the host is cleared once per
    /// test.
    /// </summary>
    public void Dispose() => PointAt(null);

    /// <summary>
    /// Returns its argument so the same call can also initialise the field.
    /// </summary>
    static string PointAt(string to)
    {
        Environment.SetEnvironmentVariable("WWW_HOST", to);
        return to;
    }

    static RemoteConfig remoteConfig => Find<RemoteConfig>("RemoteConfig");

    /// <summary>Frames on the wall clock until the answers are in, for ten seconds at most.</summary>
    static void RunUntil(Func<bool> done)
    {
        // The condition is checked before each frame, so a condition that is already met runs no
        // frames.
        for (int i = 0; i < 100 && !done(); i++) Host.Run(0.1f, true);
    }

    static void LoadAndWaitForTheError()
    {
        remoteConfig.Load();
        RunUntil(() => printed.ToString().Contains("Error"));
    }

    [Fact]
    public void TheSheetIsStoredReadBackTypedAndTakenByTheAdsAndNetworks()
    {
        // Waits for the config loaded when the scene starts to be applied.
        RunUntil(() => AdManager.instance.interstitialShowFrequency == 3);
        Assert.Equal(3, RemoteConfig.GetInt("INTERSTITIAL_SHOW_FREQUENCY", 5));
        Assert.Equal(0, RemoteConfig.GetFloat("INTERSTITIAL_SHOW_DELAY", 0.05f));
        Assert.False(RemoteConfig.GetBool("CHARTBOOST_ENABLE_BANNER", true));
        Assert.Equal((3, 2, 1, 0f), (AdManager.instance.interstitialShowFrequency, AdManager.instance.interstitialCacheFrequency,
            AdManager.instance.interstitialMinTimerFrequency, AdManager.instance.interstitialShowDelay));
        Assert.Equal(2, Find<Prime31AdMobNetwork>("Prime31AdMobNetwork").priority);
    }

    [Fact]
    public void ABadAnswerOrAnUnreachableHostIsReportedAndChangesNothing()
    {
        RunUntil(() => AdManager.instance.interstitialShowFrequency == 3);
        // A stored value that the failed loads below must leave untouched.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("INTERSTITIAL_SHOW_FREQUENCY", "4");
        remoteConfig.androidApp.sheetName = "Missing";
        Assert.Contains("Error: Connection error", Output(LoadAndWaitForTheError));
        PointAt("127.0.0.1:1");
        remoteConfig.androidApp.sheetName = "Config";
        Assert.Contains("Error: Connection error", Output(LoadAndWaitForTheError));
        Assert.Equal(4, RemoteConfig.GetInt("INTERSTITIAL_SHOW_FREQUENCY", 5));
    }

    [Fact]
    public void ScreenEventAndClickHitsReachTheCollectorAndEachScoreGoesToBothServices()
    {
        string id = PlayerPrefs.GetString("UniqueID");
        string output = Output(() =>
        {
            Restart();
            Level.current.AddScore(4);
            Level.current.GameOver();
            Find<UIButtonLogEvent>("Button").SendMessage("OnClick");
            // Split yields one more part than there are matches, so more than four parts means at
            // least four successes.
            RunUntil(() => printed.ToString().Split("Google Analytics: Success").Length > 4);
        });
        // The id read before the restart is the one that must be sent as cid.
        Assert.Equal(id, PlayerPrefs.GetString("UniqueID"));
        Assert.Contains("t=appview", output);
        Assert.Contains("cid=" + id, output);
        Assert.Contains("cd=Start Menu", output);
        Assert.Contains("ec=Level 1.GameOver el= ev=0 ea=4", output);
        Assert.Contains("ec=Level.GameOver el= ev=0 ea=4", output);
        Assert.Contains("Firebase: event post_score value=4 score=4 level=Level 1", output);
        Assert.Contains("ec=UI el=Play ev=1 ea=Click", output);
        // Only warnings from AchievementManager are tolerated.
        Assert.DoesNotContain("Warning", output.Replace("Warning: AchievementManager", ""));
    }
}
