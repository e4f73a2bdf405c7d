using Prime31;
using UnityEngine;
using Xunit;

public class GameServicesTests : GameTest
{
    static Level level => Level.current;
    static Achievement Achievement(string id) => AchievementManager.instance.AchievementFromId(id);
    static GameServicesManager services => Find<GameServicesManager>("GameServices");
    static GameServicesLeaderboard online => Find<GameServicesLeaderboard>("Level");

    static void PlayGame(int score)
    {
        LoadLevel();
        level.AddScore(score);
        level.GameOver();
        // The 1.1 s of frames lets the work after game over finish; the deferred-unlock test shows
        // an unlock appearing only after it.
        Host.Run(1.1f);
    }

    /// <summary>
    /// When handed to Restart, it keeps the next start from signing in.
    /// </summary>
    static void SignedOutAtStart() => services.authenticateOnStart = false;

    [Fact]
    public void AGameThatMeetsARuleUnlocksItThroughTheServiceAndTheUnlockIsKept()
    {
        PlayGame(25);
        Assert.True(Achievement("achievement_score_20").isUnlocked());
        Assert.Contains("achievement_score_20 unlocked", Output(PlayGameServices.showAchievements));
        Assert.Equal(2, AchievementManager.instance.UnlockCount());

        // The next start's sign-in lists what the service holds; the start after, signed out, still has it.
        Restart();
        Restart(SignedOutAtStart);
        Assert.False(PlayGameServices.isSignedIn());
        Assert.Equal(2, AchievementManager.instance.UnlockCount());
        Assert.True(Achievement("achievement_score_20").isUnlocked());
    }

    [Fact]
    public void TheServiceStateOverridesTheLocalOne()
    {
        Achievement("achievement_games_played_3").UnlockLocally();
        // Because the service has no entry yet, the reveal stores state 1 (revealed, not
        // unlocked). Loading then replaces the local unlock with that state.
        PlayGameServices.revealAchievement("achievement_games_played_3");
        AchievementManager.instance.LoadAchievements();
        Assert.False(Achievement("achievement_games_played_3").isUnlocked());
    }

    [Fact]
    public void ADeferredUnlockWaitsForTheLevelToFinish()
    {
        Find<AchievementScore>("AchievementScore").syncOnLevelFinished = true;
        level.AddScore(30);
        level.GameOver();
        // Game over alone does not unlock; the frames that follow finish the level.
        Assert.False(Achievement("achievement_score_20").isUnlocked());
        Host.Run(1.1f);
        Assert.True(Achievement("achievement_score_20").isUnlocked());
    }

    [Fact]
    public void EachKindOfAchievementUnlocksByItsOwnRule()
    {
        PlayGame(10);
        Assert.False(Achievement("achievement_double_score_10").isUnlocked());
        Assert.False(Achievement("achievement_game_over_at_7").isUnlocked());
        Assert.True(Achievement("achievement_level_1_completed").isUnlocked());
        PlayGame(7);
        Assert.True(Achievement("achievement_game_over_at_7").isUnlocked());
        Assert.False(Achievement("achievement_games_played_3").isUnlocked());
        Assert.False(Achievement("achievement_score_20").isUnlocked());
        PlayGame(12);
        // The last game scored 7: reaching 10 again does not unlock until a game after one of 10 or more.
        Assert.False(Achievement("achievement_double_score_10").isUnlocked());
        Assert.True(Achievement("achievement_games_played_3").isUnlocked());
        // In this fourth game, the game before scored 12, so reaching 10 unlocks at once,
        // mid-game, with no game over.
        LoadLevel();
        level.AddScore(10);
        Assert.True(Achievement("achievement_double_score_10").isUnlocked());
        Assert.False(Achievement("achievement_score_20").isUnlocked());
    }

    [Fact]
    public void AnUnlockedOrDisabledAchievementIsNotSentAgain()
    {
        PlayGame(7);
        // A second send of an achievement that is already unlocked is reported as AlreadyUnlocked.
        Assert.Contains("AlreadyUnlocked", Output(() => Find<AchievementGameOverAt>("AchievementGameOverAt").UnlockAchievement()));
        // The flag is static, so it is cleared in finally to keep later tests from starting with
        // every achievement disabled.
        global::Achievement.disableAll = true;
        try
        {
            Assert.DoesNotContain("achievement unlocked", Output(() => PlayGame(20)));
            Assert.False(Achievement("achievement_score_20").isUnlocked());
        }
        finally { global::Achievement.disableAll = false; }
    }

    [Fact]
    public void SignedInOnStartAndAViewAskedForWhileSignedOutSignsInFirstUnlessSignInFails()
    {
        Assert.True(PlayGameServices.isSignedIn());
        Restart(SignedOutAtStart);
        Assert.False(PlayGameServices.isSignedIn());
        // Asked for while signed out, the view first signs in and then shows, both within the same
        // call.
        string shown = Output(services.ShowLeaderboards);
        Assert.True(PlayGameServices.isSignedIn());
        Assert.Contains("signed in", shown);
        Assert.Contains("PlayGameServices: Leaderboards", shown);

        Restart(SignedOutAtStart);
        Assert.Contains("PlayGameServices: Achievements", Output(services.ShowAcheievements));

        // A failed sign-in is raised and drops the request: the next sign-in shows nothing.
        Restart(SignedOutAtStart);
        int failed = 0;
        GameServicesManager.AuthenticationFailedHandler onFailed = () => failed++;
        GameServicesManager.onAuthenticationFailed += onFailed;
        Application.internetReachability = NetworkReachability.NotReachable;
        services.ShowLeaderboards();
        GameServicesManager.onAuthenticationFailed -= onFailed;
        Assert.Equal(1, failed);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Back online, a sign-in no longer carries the dropped leaderboard request.
        Assert.DoesNotContain("PlayGameServices: Leaderboards", Output(GameServicesManager.Authenticate));
    }

    [Fact]
    public void ANewBestIsSubmittedOrKeptPendingUntilTheNextSignIn()
    {
        PlayGame(15);
        Assert.False(online.isPending());
        Assert.Contains("Leaderboard best_score: 15", Output(online.ShowLeaderboard));

        Restart(SignedOutAtStart);
        // While signed out, the new best of 40 cannot be sent and is kept pending, even across the
        // next restart.
        PlayGame(40);
        Assert.True(online.isPending());
        Restart(SignedOutAtStart);
        Assert.True(online.isPending());
        // Showing a view signs in, and that sign-in sends the pending score.
        services.ShowLeaderboards();
        Assert.False(online.isPending());
        Assert.Contains("Leaderboard best_score: 40", Output(online.ShowLeaderboard));
    }

    [Fact]
    public void AHigherServiceScoreBecomesTheLocalBest()
    {
        PlayGameServices.submitScore("best_score", 500, "");
        online.playerAuthenticated();
        Assert.Equal(500, level.BestScore());
        level.leaderboard.SaveScore(100);
        // A second sign-in does not add 500 again: the list holds the local 100 and the service's
        // 500 once each.
        online.playerAuthenticated();
        Assert.Equal(new[] { 100, 500 }, level.leaderboard.Scores());
    }
}
