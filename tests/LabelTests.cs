/*
 * Checks the three score labels over two games: the score label follows AddScore at once, while
 * the last and best labels change only at GameOver.
 */
using Xunit;

public class LabelTests : GameTest
{
    [Fact]
    public void LabelsShowTheScoreAndAfterEachGameTheLastAndBestScores()
    {
        Assert.Equal("0", Text("ScoreText"));
        Level.current.AddScore(12);
        Assert.Equal("12", Text("ScoreText"));
        Assert.Equal("Last 0", Text("LastScoreText"));
        Level.current.GameOver();
        Assert.Equal("Last 12", Text("LastScoreText"));
        Assert.Equal("Best 12", Text("BestScoreText"));

        LoadLevel();
        Level.current.AddScore(3);
        Find<UILevelText>("BestScoreText").suffix = " points";
        Level.current.GameOver();
        Assert.Equal("3", Text("ScoreText"));
        Assert.Equal("Last 3", Text("LastScoreText"));
        // Best stays 12 because 3 is lower, and now ends with the suffix set on its label.
        Assert.Equal("Best 12 points", Text("BestScoreText"));
    }
}
