// Stand-in for the Unity engine's runtime services: Time, Application, Screen, Debug, PlayerPrefs
// and Input, and the enums the scripts name. The host (Host.cs) advances the clocks and sets input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode { Escape }
    public enum SystemLanguage { English }
    public enum RuntimePlatform { Android, IPhonePlayer }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Time
    {
        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>Unscaled seconds since the start.</summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>There is one scene, already built: the load is logged and OnLevelWasLoaded sent on the next frame.</summary>
        public static void LoadLevel(string name)
        {
            Debug.Log("Loading level " + name);
            Host.levelLoaded = true;
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Kept in memory; with a file set by the host, loaded from it and saved to it.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string file;

        internal static void Load(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;

        public static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    /// <summary>The host sets the mouse and keys; Down and Up are true only in the frame of the change.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool held, down, up;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void Set(Vector3 position, bool pressed)
        {
            mousePosition = position;
            down |= pressed && !held;
            up |= !pressed && held;
            held = pressed;
        }

        internal static void EndFrame()
        {
            down = up = false;
            keys.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            held = false;
            mousePosition = Vector3.zero;
        }
    }
}
