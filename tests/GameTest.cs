using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a new game, its PlayerPrefs in a new file: the scene built, its first frames run.</summary>
public abstract class GameTest
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "game-test-prefs.json");

    protected GameTest()
    {
        File.Delete(prefs);
        Start();
    }

    static void Start(System.Action beforeFirstFrame = null, bool restart = false)
    {
        Host.Reset(restart);
        Host.prefsFile = prefs;
        AchievementManager.achievements.Clear();
        Scene.Build();
        beforeFirstFrame?.Invoke();
        Host.Run(0.1f);
    }

    /// <summary>Quits and starts the game again with the PlayerPrefs it saved.</summary>
    protected static void Restart(System.Action beforeFirstFrame = null)
    {
        Host.Broadcast("OnApplicationQuit");
        PlayerPrefs.Save();
        Start(beforeFirstFrame, true);
    }

    /// <summary>What the action prints; printed holds it while the action runs.</summary>
    protected static string Output(System.Action action)
    {
        var console = System.Console.Out;
        System.Console.SetOut(printed = new StringWriter());
        try { action(); }
        finally { System.Console.SetOut(console); }
        return printed.ToString();
    }

    protected static StringWriter printed;

    /// <summary>The player presses Escape for one frame.</summary>
    protected static void Escape()
    {
        Host.Key(KeyCode.Escape);
        Host.Step(Host.frameTime);
    }

    /// <summary>Loads the level again and runs its first frames.</summary>
    protected static void LoadLevel()
    {
        Find<LevelManager>("LevelManager").LoadLevel();
        Host.Run(0.1f);
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static string Text(string name) => Find<UnityEngine.UI.Text>(name).text;
}
