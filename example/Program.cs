// The start: does Unity's part for the game's scripts. It keeps PlayerPrefs in the file named by
// PLAYERPREFS_FILE (default PlayerPrefs.txt), builds the scene, then runs frames at
// Application.targetFrameRate in real time while it reads the player's commands, one a line.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// Main builds the scene and lets a background thread queue each console line, while the main
/// thread calls Host.Run whenever the queue is empty and otherwise passes the line to Command.
/// Command splits off numbers, dispatches on the first word and then calls Host.Run again. The send
/// and show commands look only at an active object's own components other than Transform; Show
/// reads their public members by reflection, and Format prints them. Quit or end of input
/// broadcasts OnApplicationQuit, then saves PlayerPrefs.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.prefsFile = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
        Scene.Build();
        var lines = new BlockingCollection<string>();
        // ReadLine blocks, so it runs on its own thread. As a background thread it cannot keep the
        // process alive once Main returns, and CompleteAdding at end of input lets the loop below
        // finish.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        Host.Run(0, true);
        // IsCompleted turns true only once adding is complete and the queue is empty, so every
        // line already read is still carried out.
        while (!lines.IsCompleted)
        {
            // A zero timeout never blocks: with no line waiting, Host.Run is called instead.
            if (!lines.TryTake(out string line, 0)) Host.Run(0, true);
            else if (!Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) break;
        }
        Host.Broadcast("OnApplicationQuit");
        // Saved after the broadcast so that prefs written by OnApplicationQuit handlers reach the
        // file.
        PlayerPrefs.Save();
    }

    /// <summary>Carries out one command; false on quit.</summary>
    static bool Command(string[] words)
    {
        if (words.Length == 0) return true;
        // numbers[i] belongs to words[i + 1], and a word that is not a number gives 0, so "drag 10
        // x 30 40" gives 10, 0, 30, 40.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0).ToArray();
        switch (words[0])
        {
            case "drag":
                Host.Drag(numbers[0], numbers[1], numbers[2], numbers[3], true);
                break;
            case "send":
                // A button is wired to one component: the object's own script, added after those it requires.
                object argument = words.Length > 3 ? Argument(string.Join(" ", words.Skip(3))) : null;
                if (Components(Find(words[1])).Reverse().FirstOrDefault(c => Host.Send(c, words[2], argument)) == null)
                    Console.WriteLine("No component has " + words[2]);
                break;
            case "key":
                Host.Key(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "wait":
                Host.Run(numbers[0], true);
                break;
            case "pause":
            case "resume":
                Host.Broadcast("OnApplicationPause", words[0] == "pause");
                break;
            case "show":
                Show(Find(words[1]));
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
        Host.Run(0, true);
        return true;
    }

    static Component[] Components(GameObject go)
        => go == null ? new Component[0] : go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go && !(c is Transform)).ToArray();

    /// <summary>
    /// int is tried before float, so "3" becomes the int 3 and "2.5" the float 2.5; "True" gives a
    /// bool, and anything else stays text.
    /// </summary>
    static object Argument(string text)
    {
        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        if (bool.TryParse(text, out bool b)) return b;
        return text;
    }

    static GameObject Find(string name)
    {
        var go = GameObject.Find(name);
        if (go == null) Console.WriteLine("No active object named " + name);
        return go;
    }

    /// <summary>Prints the object's position and active state, and each component's public fields and properties.</summary>
    static void Show(GameObject go)
    {
        if (go == null) return;
        Console.WriteLine($"{go.name}: position {go.transform.position}, active {go.activeSelf}");
        foreach (var c in Components(go))
        {
            Console.WriteLine("  " + c.GetType().Name);
            // Each value is read through a delegate so that a throwing getter is caught per member
            // below. Properties declared on Component or Object themselves are left out, but
            // Behaviour's enabled still shows.
            var members = c.GetType().GetFields().Where(f => !f.IsStatic).Select(f => (f.Name, Value: (Func<object>)(() => f.GetValue(c))))
                .Concat(c.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && !p.GetMethod.IsStatic
                        && p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object))
                    .Select(p => (p.Name, Value: (Func<object>)(() => p.GetValue(c)))));
            foreach (var (name, value) in members)
            {
                string text;
                // Reflection wraps a getter's exception in another one, so the inner message is
                // shown when there is one.
                try { text = Format(value()); } catch (Exception e) { text = "(" + (e.InnerException ?? e).Message + ")"; }
                Console.WriteLine($"    {name}: {text}");
            }
        }
    }

    static string Format(object value)
    {
        if (value is string s) return "\"" + s + "\"";
        // Strings are checked first and dictionaries before IEnumerable, since both are enumerable
        // and would otherwise print as lists of characters or entries.
        if (value is IDictionary d) return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ": " + Format(d[k]))) + "}";
        if (value is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
        if (value is UnityEngine.Object o) return o == null ? "null" : o.name;
        return value?.ToString() ?? "null";
    }
}
