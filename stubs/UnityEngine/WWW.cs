// Stand-in for Unity's WWW: no network yet, every request fails at once.
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWW : System.IDisposable
    {
        public WWW(string url) { }
        public bool isDone => true;
        public string error => "No network";
        public string text => "";
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public void Dispose() { }
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s ?? "");
    }
}
