/*
 * Drives Level through simulated frames and checks its life cycle: loading, playing up to the time
 * limit, finishing after a delay, lives and time edits, a single start or game over per round,
 * records kept over a restart, and which of two levels takes the scene load. Counters added to the
 * static events are removed before each test ends so they do not outlive it.
 */
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Read on each use, so after LoadLevel or Restart it is the level current then, not the one
    /// the test began with.
    /// </summary>
    static Level level => Level.current;

    [Fact]
    public void LevelLoadsPlaysToItsTimeLimitEndsAfterItsDelayAndKeepsItsRecord()
    {
        Assert.True(level.isLoaded && level.isPlaying);
        level.timeLimit = 3;
        // With a 3 s limit, 2.9 s more leaves the elapsed count at 2 and 0.2 s more reaches the
        // limit; the level then stays finishing, not finished, until its end delay passes within
        // the next second.
        Host.Run(2.9f);
        Assert.Equal(2, level.timeElapsed);
        Host.Run(0.2f);
        Assert.True(level.isTimeLimitReached && level.isFinishing && !level.isFinished);
        Host.Run(1);
        Assert.True(level.isFinished);

        LoadLevel();
        Assert.True(level.isPlaying && !level.isFinished);
        // Removing one life leaves 0 here, and reaching zero starts the finish.
        level.RemoveLife();
        Assert.Equal(0, level.Lives());
        Assert.True(level.isFinishing);

        level.AddWin();
        level.AddLoss();
        level.AddLoss();
        level.SetCompleted(true);
        level.Lock();
        // Wins, losses, completion and lock survive Restart, which starts a new game from the
        // PlayerPrefs it saved.
        Restart();
        Assert.Equal(1, level.Wins());
        Assert.Equal(2, level.Losses());
        Assert.True(level.isCompleted() && level.isLocked());
        level.Unlock();
        Assert.False(level.isLocked());
    }

    [Fact]
    public void FailedGameOverWaitsForItsOwnDelayAndRunsOnceUntilTheNextLoad()
    {
        int gameOvers = 0, finished = 0;
        Level.OnGameOverHandler counter = l => gameOvers++;
        Level.onGameOver += counter;
        level.OnFinished.AddListener(() => finished++);
        level.levelFailedDelay = 2;
        level.levelFailedMessage = "Missed";
        // The second call must not count: after 2.1 s there is one game over and one finish, the
        // finish held back by the 2 s failed delay and not yet sent at 1.5 s.
        level.GameOver(false);
        level.GameOver(false);
        Host.Run(1.5f);
        Assert.Equal("Missed", level.gameOverMessage);
        Assert.Equal(0, finished);
        Host.Run(0.6f);
        Assert.Equal(1, finished);
        Assert.Equal(1, gameOvers);
        Assert.Equal(1, level.GamesPlayed());
        Level.onGameOver -= counter;
    }

    [Fact]
    public void PlayDelayLeavesOneStartAndOnlyALoadedUnfinishedLevelStarts()
    {
        // Once the level has ended, _Play does not start it.
        level.GameOver(true, 0);
        level._Play();
        Assert.False(level.isPlaying);
        level.levelPlayDelay = 1;
        level.Load();
        Host.Run(0.1f);
        int starts = 0;
        Level.OnStartedHandler counter = l => starts++;
        Level.onStarted += counter;
        // Two calls within the 1 s play delay give a single start, and only after the delay.
        level.Play();
        level.Play();
        Assert.False(level.isPlaying);
        Host.Run(1.1f);
        Assert.True(level.isPlaying);
        Assert.Equal(1, starts);
        Level.onStarted -= counter;
    }

    [Fact]
    public void OnlyALifeRemovedDownToExactlyZeroEndsTheGame()
    {
        // Trace: 2 to 1, then 1 to 0 through RemoveLives, neither ending the game; 3 - 4 = -1,
        // then RemoveLife gives -2, passing zero without landing on it, so still no finish.
        level.SetLives(2);
        level.RemoveLife();
        Assert.False(level.isFinishing);
        level.RemoveLives(1);
        Assert.False(level.isFinishing);
        level.SetLives(3);
        level.RemoveLives(4);
        level.RemoveLife();
        Assert.Equal(-2, level.Lives());
        Assert.False(level.isFinishing);
    }

    [Fact]
    public void TimeRunsAtItsSpeedAndEditsAreClampedOrRefused()
    {
        // At speed 2, 1 s counts as 2; AddTime(5) takes time off elapsed, 2 - 5 clamped to 0;
        // RemoveTime(3) gives 3; with timeEditable false both later edits are refused and it stays
        // 3.
        level.timeSpeedRate = 2;
        Host.Run(1);
        Assert.Equal(2, level.timeElapsed);
        level.AddTime(5);
        Assert.Equal(0, level.timeElapsed);
        level.RemoveTime(3);
        level.timeEditable = false;
        level.RemoveTime(3);
        level.AddTime(3);
        Assert.Equal(3, level.timeElapsed);
        Assert.False(level.isTimeLimitReached);
    }

    [Fact]
    public void LoadingAnotherLevelFinishesTheCurrentOneAndOnlyTheLoadingLevelTakesTheSceneLoad()
    {
        // second.Load makes it current and finishes first; first.Load swaps back and finishes
        // second, which stays loaded until a real scene load unloads it once virtualLoad is off.
        var first = level;
        var go = new GameObject("Level 2");
        go.transform.parent = GameObject.Find("LevelManager").transform;
        var second = go.AddComponent<Level>();
        second.virtualLoad = true;
        second.Load();
        Assert.Same(second, level);
        Assert.True(first.isFinished && !first.isPlaying);
        Assert.True(second.isLoaded);

        first.Load();
        Assert.True(second.isFinished);
        Host.Run(0.1f);
        Assert.True(first.isLoaded && first.isPlaying);
        Assert.True(second.isLoaded);
        second.virtualLoad = false;
        Application.LoadLevel("Game");
        Host.Run(0.1f);
        Assert.False(second.isLoaded);
    }
}
