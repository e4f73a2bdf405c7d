/*
 * Checks menu panels by the triggers each panel's Animator recorded. Showing a panel fires Show on
 * it and Hide on the other shown panels, and the GraphicRaycaster is switched to follow
 * visibility. Escape opens the pause panel.
 */
using System.Linq;
using Hovel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Lists the Animator's triggers in the order they fired, separated by spaces; an empty string
    /// means none fired.
    /// </summary>
    static string Triggers(string panel) => string.Join(" ", Find<Animator>(panel).triggers);

    [Fact]
    public void APanelShownTriggersShowAndHidesTheOthersButNotADestroyedOneAndEscapeShowsThePausePanel()
    {
        Assert.Equal("Show", Triggers("MainMenu"));
        Assert.Equal("", Triggers("PauseMenu"));
        Escape();
        Assert.Equal("Show", Triggers("PauseMenu"));
        Assert.Equal("Show Hide", Triggers("MainMenu"));
        // GameOverMenu was never shown, so it gets no Hide either.
        Assert.Equal("", Triggers("GameOverMenu"));
        Assert.False(Find<GraphicRaycaster>("MainMenu").enabled);
        Assert.True(Find<GraphicRaycaster>("PauseMenu").enabled);

        var pause = Find<MenuPanel>("PauseMenu");
        pause.Toggle();
        Assert.Equal("Show Hide", Triggers("PauseMenu"));
        Time.timeScale = 0;
        // With time stopped, Escape leaves the pause panel's triggers unchanged.
        Escape();
        Assert.Equal("Show Hide", Triggers("PauseMenu"));
        Time.timeScale = 1;
        pause.Toggle();
        pause.Show();
        // Toggle followed by Show leaves only a single new Show trigger.
        Assert.Equal("Show Hide Show", Triggers("PauseMenu"));

        // A destroyed panel is no longer hidden by the others.
        Object.Destroy(pause);
        // Object.Destroy takes effect at the end of the frame, so one frame is stepped before the
        // next Show.
        Host.Step(Host.frameTime);
        Find<MenuPanel>("MainMenu").Show();
        Assert.Equal("Show Hide Show", Triggers("PauseMenu"));
    }

    [Fact]
    public void TheGameOverPanelShowsWhenTheLevelFinishesAndAPanelNotHiddenByOthersStays()
    {
        Level.current.GameOver();
        // Running 1.1 seconds lets the game over panel appear before its triggers are read.
        Host.Run(1.1f);
        Assert.Equal("Show", Triggers("GameOverMenu"));
        Assert.Equal("Show Hide", Triggers("MainMenu"));
        Find<MenuPanel>("GameOverMenu").hideByOthers = false;
        Find<MenuPanel>("MainMenu").Show();
        // With hideByOthers off, the game over panel keeps its single Show and stays clickable
        // next to the main menu.
        Assert.Equal("Show", Triggers("GameOverMenu"));
        Assert.True(new[] { "MainMenu", "GameOverMenu" }.All(p => Find<GraphicRaycaster>(p).enabled));
    }
}
