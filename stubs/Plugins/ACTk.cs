// Stand-in for the CodeStage Anti-Cheat Toolkit plug-in: ObscuredInt and ObscuredPrefs keep their
// values as they are (no cipher); ObscuredPrefs keeps them in PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.value;
        public override string ToString() => value.ToString();
    }

    public static class ObscuredPrefs
    {
        public static string GetString(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
    }
}
