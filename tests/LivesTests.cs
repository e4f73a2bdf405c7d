/*
 * Checks the lives count and the refill timer texts the scene shows as lives are spent, backdated,
 * made unlimited and capped.
 */
using Seltevex;
using UnityEngine;
using Xunit;

public class LivesTests : GameTest
{
    static LifeManager lives => Find<LifeManager>("Lives");

    [Fact]
    public void ALifeSpentStartsTheRefillTimerAndAnOverdueTimerRefillsByThePeriodsPassed()
    {
        Assert.Equal(("5", "Full"), (Text("LivesText"), Text("LivesTimeText")));
        lives.RemoveLife();
        // 4:59 is 299 seconds left of a 300-second refill period.
        Assert.Equal(("4", "4:59"), (Text("LivesText"), Text("LivesTimeText")));
        lives.SetLives(1);
        // Backdates the stored refill start so the next update finds it 700 seconds overdue.
        PlayerPrefs.SetString("LifeManager.lifeTimestamp", (lives.CurrentTimeToSeconds() - 700).ToString());
        Host.Run(1.1f);
        // 700 seconds overdue with a life every 300: one life, and one for each full period.
        Assert.Equal("4", Text("LivesText"));
        // The timer restarts at a full period instead of keeping the 100 seconds already past the
        // last one.
        Assert.InRange(lives.SecondsRemaining(), 298, 300);
    }

    [Fact]
    public void UnlimitedLivesShowInfinityAndTheirTimeLeftThenTheFullLives()
    {
        lives.RemoveLives(3);
        lives.EnableUnlimitedLives();
        Assert.Equal(("∞", "59:59"), (Text("LivesText"), Text("LivesTimeText")));
        Assert.True(lives.isFull);
        // Disabling brings back full lives even though three were spent before enabling.
        lives.DisableUnlimtedLives();
        Assert.Equal(("5", "Full"), (Text("LivesText"), Text("LivesTimeText")));
    }

    [Fact]
    public void TimesReadAsMinutesUnderAnHourElseAsHoursRoundedUpAndMaxLivesStayAtLeastOne()
    {
        Assert.Equal("2:05", lives.SecondsToText(125));
        Assert.Equal("1 hr", lives.SecondsToText(3600));
        // 3700 seconds is just over an hour, so it rounds up.
        Assert.Equal("2 hrs", lives.SecondsToText(3700));
        // A maximum of zero is raised to one, which then caps any lives added.
        lives.SetMaxLives(0);
        Assert.Equal((1, 1), (lives.maxLives, lives.currentLives));
        lives.AddLives(3);
        Assert.Equal(1, lives.currentLives);
    }
}
