/*
 * Exercises the leaderboard through Level.current: scores go in by SetScore then SubmitScore, and
 * the history, best, sum, average and formatting are read back, some of them after Restart to show
 * that they persist.
 */
using Xunit;

public class LeaderboardTests : GameTest
{
    static Level level => Level.current;
    static Leaderboard board => Level.current.leaderboard;

    /// <summary>
    /// Each score is set on the level before it is submitted, so the leaderboard records the
    /// level's current score.
    /// </summary>
    static void Submit(params int[] scores)
    {
        foreach (int s in scores)
        {
            level.SetScore(s);
            level.SubmitScore();
        }
    }

    [Fact]
    public void SubmittedScoresAreKeptNewestFirstWithLastBestSumAndAverageButNotThoseOutsideTheLimits()
    {
        // 100001 and -1 are dropped, so 12, 30 and 5 are kept: their sum is 47, and the average
        // 47/3 is truncated to 15.
        Submit(12, 30, 5, 100001, -1);
        Assert.Equal(new[] { 5, 30, 12 }, board.Scores());
        Assert.Equal(5, level.LastScore());
        Assert.Equal(30, level.BestScore());
        Assert.Equal(47, board.SumOfAllScores());
        Assert.Equal(15, level.AverageScore());
        Restart();
        Assert.Equal(new[] { 5, 30, 12 }, board.Scores());
        Assert.Equal(30, level.BestScore());
    }

    [Fact]
    public void ANewBestIsDetectedByTheOrdering()
    {
        int bests = 0;
        Level.OnBestScoreHandler counter = l => bests++;
        Level.onBestScore += counter;
        // With smaller better, 30 is a new best, 40 is not, 20 is and 25 is not. After the switch
        // 50 is a best and 45 is not, so the handler fires 3 times.
        board.ordering = Leaderboard.Ordering.SmallerIsBetter;
        Submit(30);
        Assert.True(board.isBestScore);
        Submit(40, 20, 25);
        Assert.False(board.isBestScore);
        Assert.Equal(20, level.BestScore());
        board.ordering = Leaderboard.Ordering.LargerIsBetter;
        Submit(50);
        Assert.True(board.isBestScore);
        Submit(45);
        Assert.False(board.isBestScore);
        Assert.Equal(3, bests);
        Level.onBestScore -= counter;
    }

    [Fact]
    public void ScoresAreFormattedWithTheirDecimalPlaces()
    {
        Assert.Equal("1234", board.formatScore(1234));
        // One decimal place moves the point one digit, so 1234 shows as 123.4.
        board.decimalPlaces = 1;
        Assert.Equal("123.4", board.formatScore(1234));
    }

    [Fact]
    public void TheLegacyBestIsImportedOnceAtTheFrontOfTheHistory()
    {
        // The old best stored under this key becomes the oldest entry, behind 7, and the second
        // Restart does not add it again.
        ObscuredPlayerPrefs.SetInt("scoreManager.bestScore", 40);
        Restart();
        Submit(7);
        Restart();
        Assert.Equal(new[] { 7, 40 }, board.Scores());
    }

    [Fact]
    public void AverageNeedsTwoScoresAndARemovedScoreStopsAtZero()
    {
        Submit(25);
        Assert.Equal(0, board.AverageScore());
        level.SetScore(30);
        level.RemoveScore(50);
        Assert.Equal(0, level.Score());
    }
}
