// Stand-in for the Prime31 plug-ins (Play Game Services, AdMob, Chartboost): members only so far;
// nothing is signed in or shown yet.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public enum GPGLeaderboardTimeScope { AllTime }

    public class GPGAchievementMetadata
    {
        public string achievementId, achievementDescription;
        public int state;
    }

    public class GPGScore
    {
        public string leaderboardId, playerId;
        public long value;
    }

    public class GPGPlayerInfo
    {
        public string playerId;
    }

    public static class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action userSignedOutEvent;
        public static event Action<string> reloadDataForKeySucceededEvent;
        public static event Action<string, bool> unlockAchievementSucceededEvent;
        public static event Action<List<GPGScore>> loadScoresSucceededEvent;
        public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
        public static event Action<string, string> submitScoreFailedEvent;
    }

    public static class PlayGameServices
    {
        public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews) { }
        public static void authenticate() { }
        public static bool isSignedIn() => false;
        public static void reloadAchievementAndLeaderboardData() { }
        public static List<GPGAchievementMetadata> getAllAchievementMetadata() => new List<GPGAchievementMetadata>();
        public static void unlockAchievement(string achievementId, bool showsCompletionNotification) { }
        public static void incrementAchievement(string achievementId, int numSteps) { }
        public static void revealAchievement(string achievementId) { }
        public static void submitScore(string leaderboardId, long score, string scoreTag) { }
        public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalBestOnly) { }
        public static GPGPlayerInfo getLocalPlayerInfo() => new GPGPlayerInfo();
        public static void showLeaderboard(string leaderboardId) { }
        public static void showLeaderboards() { }
        public static void showAchievements() { }
    }

    public static class Utils
    {
        public static void logObject(object obj) { }
    }

    public enum AdMobBanner { SmartBanner }
    public enum AdMobLocation { BottomCenter }

    public static class AdMob
    {
        public static event Action interstitialReceivedAdEvent;
        public static void requestInterstitial(string androidUnitId, string iosUnitId) { }
        public static void displayInterstitial() { }
        public static void createBanner(string iosUnitId, string androidUnitId, AdMobBanner type, AdMobLocation placement) { }
        public static void hideBanner(bool shouldHide) { }
    }

    public static class Chartboost
    {
        public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession) { }
        public static void cacheInterstitial(string location) { }
        public static bool hasCachedInterstitial(string location) => false;
        public static void showInterstitial(string location) { }
    }
}
