// Stand-in for the Firebase Analytics plug-in: members only so far; nothing is logged yet.
namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string name, long value) { }
        public Parameter(string name, string value) { }
    }

    public static class FirebaseAnalytics
    {
        public const string EventPostScore = "post_score";
        public const string ParameterValue = "value";
        public const string ParameterScore = "score";
        public const string ParameterLevel = "level";
        public static void SetAnalyticsCollectionEnabled(bool enabled) { }
        public static void SetUserProperty(string name, string property) { }
        public static void LogEvent(string name, params Parameter[] parameters) { }
        public static void LogEvent(string name, string parameterName, string parameterValue) { }
    }
}
