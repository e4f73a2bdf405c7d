// Stand-in for the Firebase Analytics plug-in (an analytics service): while collection is on,
// the user property and each logged event are printed with their parameters.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string text;
        public Parameter(string name, long value) { text = name + "=" + value; }
        public Parameter(string name, string value) { text = name + "=" + value; }
        public override string ToString() => text;
    }

    public static class FirebaseAnalytics
    {
        public const string EventPostScore = "post_score";
        public const string ParameterValue = "value";
        public const string ParameterScore = "score";
        public const string ParameterLevel = "level";
        static bool collecting = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled) => collecting = enabled;

        public static void SetUserProperty(string name, string property)
        {
            if (collecting) Debug.Log("Firebase: user property " + name + "=" + property);
        }

        /// <summary>
        /// Unlike Firebase, which queues events for upload to its analytics service, the stub only
        /// writes them to the log.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (collecting) Debug.Log("Firebase: event " + name + " " + string.Join(" ", parameters.Select(p => p.ToString())));
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
            => LogEvent(name, new Parameter(parameterName, parameterValue));
    }
}
