// Stand-in for Unity's WWW: a real HTTP GET, but only to this machine. The setting WWW_HOST
// (host:port) replaces every URL's scheme, host and port; unset, a request fails at once, as on a
// device with no network. A coroutine that yields it waits until it is done.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task request;

        public WWW(string url)
        {
            string host = Environment.GetEnvironmentVariable("WWW_HOST");
            if (string.IsNullOrEmpty(host)) error = "Cannot resolve destination host";
            else request = Get("http://" + host + new Uri(url).PathAndQuery);
        }

        async Task Get(string url)
        {
            try
            {
                using var response = await client.GetAsync(url);
                text = await response.Content.ReadAsStringAsync();
                string status = (int)response.StatusCode + " " + response.ReasonPhrase;
                responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + status;
                if (!response.IsSuccessStatusCode) error = status;
            }
            catch (Exception e) { error = e.Message; }
        }

        public bool isDone => request == null || request.IsCompleted;
        public string error { get; private set; }
        public string text { get; private set; } = "";
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public void Dispose() { }
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s ?? "");
    }
}
