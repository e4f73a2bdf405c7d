// Stand-in for the Prime31 plug-ins. Play Game Services (a sign-in service and a game's server) is
// a plain in-memory service for one player: sign-in succeeds while the network is reachable; it
// remembers the best score per leaderboard and each achievement's state (0 unlocked, 1 revealed)
// and answers from that; calls that need a signed-in player fail or do nothing while signed out;
// its views print what they would show. A host reset signs out; unless it is a restart, the
// service forgets all.
// AdMob and Chartboost (ad services) are plain stand-ins that print what they show.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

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

    /// <summary>The service's answers.</summary>
    public static class GPGManager
    {
        public static Action<string> authenticationSucceededEvent;
        public static Action<string> authenticationFailedEvent;
        public static Action userSignedOutEvent;
        public static Action<string> reloadDataForKeySucceededEvent;
        public static Action<string, bool> unlockAchievementSucceededEvent;
        public static Action<List<GPGScore>> loadScoresSucceededEvent;
        public static Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
        public static Action<string, string> submitScoreFailedEvent;
    }

    public static class PlayGameServices
    {
        const string player = "player";
        static bool signedIn;
        static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        static readonly Dictionary<string, int> achievementStates = new Dictionary<string, int>();

        static PlayGameServices()
        {
            Host.onReset += restart =>
            {
                signedIn = false;
                if (restart) return;
                bestScores.Clear();
                achievementStates.Clear();
            };
        }

        public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews)
            => Debug.Log("PlayGameServices: init");

        public static void authenticate()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("PlayGameServices: sign-in failed, no network");
                GPGManager.authenticationFailedEvent?.Invoke("no network");
                return;
            }
            signedIn = true;
            Debug.Log("PlayGameServices: signed in as " + player);
            GPGManager.authenticationSucceededEvent?.Invoke(player);
        }

        public static bool isSignedIn() => signedIn;

        public static void reloadAchievementAndLeaderboardData()
        {
            if (signedIn) GPGManager.reloadDataForKeySucceededEvent?.Invoke("achievements");
        }

        public static List<GPGAchievementMetadata> getAllAchievementMetadata()
            => (signedIn ? achievementStates : new Dictionary<string, int>()).Select(a => new GPGAchievementMetadata { achievementId = a.Key, achievementDescription = a.Key, state = a.Value }).ToList();

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
            if (!signedIn) return;
            bool newlyUnlocked = !achievementStates.TryGetValue(achievementId, out int state) || state != 0;
            achievementStates[achievementId] = 0;
            Debug.Log("PlayGameServices: achievement unlocked: " + achievementId);
            GPGManager.unlockAchievementSucceededEvent?.Invoke(achievementId, newlyUnlocked);
        }

        /// <summary>Steps are not counted: an increment reveals the achievement.</summary>
        public static void incrementAchievement(string achievementId, int numSteps)
        {
            if (signedIn) Debug.Log("PlayGameServices: achievement " + achievementId + " incremented by " + numSteps);
            revealAchievement(achievementId);
        }

        public static void revealAchievement(string achievementId)
        {
            if (signedIn && !achievementStates.ContainsKey(achievementId)) achievementStates[achievementId] = 1;
        }

        public static void submitScore(string leaderboardId, long score, string scoreTag)
        {
            if (!signedIn)
            {
                GPGManager.submitScoreFailedEvent?.Invoke(leaderboardId, "Not signed in");
                return;
            }
            bestScores[leaderboardId] = Math.Max(score, bestScores.TryGetValue(leaderboardId, out long best) ? best : score);
            Debug.Log("PlayGameServices: score " + score + " submitted to " + leaderboardId);
            GPGManager.submitScoreSucceededEvent?.Invoke(leaderboardId, new Dictionary<string, object> { { "score", score } });
        }

        /// <summary>Answers the player's best score on the leaderboard, the only one it knows.</summary>
        public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalBestOnly)
        {
            if (!signedIn) return;
            GPGManager.loadScoresSucceededEvent?.Invoke(bestScores.Where(s => s.Key == leaderboardId)
                .Select(s => new GPGScore { leaderboardId = s.Key, playerId = player, value = s.Value }).ToList());
        }

        public static GPGPlayerInfo getLocalPlayerInfo() => signedIn ? new GPGPlayerInfo { playerId = player } : null;

        public static void showLeaderboard(string leaderboardId)
            => Show("Leaderboard " + leaderboardId + ": " + (bestScores.TryGetValue(leaderboardId, out long best) ? best.ToString() : "no score"));

        public static void showLeaderboards()
            => Show("Leaderboards: " + string.Join(", ", bestScores.Select(s => s.Key + " " + s.Value)));

        public static void showAchievements()
            => Show("Achievements: " + string.Join(", ", achievementStates.Select(a => a.Key + (a.Value == 0 ? " unlocked" : " revealed"))));

        static void Show(string view) => Debug.Log("PlayGameServices: " + (signedIn ? view : "not signed in"));
    }

    public static class Utils
    {
        public static void logObject(object obj) => Debug.Log(JsonMapper.ToJson(obj));
    }

    public enum AdMobBanner { SmartBanner }
    public enum AdMobLocation { BottomCenter }

    /// <summary>An interstitial asked for is received at once; what is shown is printed.</summary>
    public static class AdMob
    {
        public static Action interstitialReceivedAdEvent;

        public static void requestInterstitial(string androidUnitId, string iosUnitId) => interstitialReceivedAdEvent?.Invoke();
        public static void displayInterstitial() => Debug.Log("AdMob: interstitial shown");
        public static void createBanner(string iosUnitId, string androidUnitId, AdMobBanner type, AdMobLocation placement)
            => Debug.Log("AdMob: banner " + androidUnitId + " shown at " + placement);
        public static void hideBanner(bool shouldHide) => Debug.Log("AdMob: banner " + (shouldHide ? "hidden" : "shown"));
    }

    /// <summary>An interstitial cached at a location is ready there until shown; what is shown is printed.</summary>
    public static class Chartboost
    {
        static readonly HashSet<string> cached = new HashSet<string>();

        static Chartboost() { Host.onReset += restart => cached.Clear(); }

        public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession)
            => Debug.Log("Chartboost: init " + androidAppId);
        public static void cacheInterstitial(string location) => cached.Add(location);
        public static bool hasCachedInterstitial(string location) => cached.Contains(location);
        public static void showInterstitial(string location)
            => Debug.Log(cached.Remove(location) ? "Chartboost: interstitial shown at " + location : "Chartboost: no interstitial cached at " + location);
    }
}
