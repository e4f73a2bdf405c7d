/*
 * Sends analytics to both Google Analytics and Firebase. Start enables collection and sets a
 * language user property. Each level score submission logs a GameOver event to Google Analytics
 * and a post-score event to Firebase. LogEvent forwards a named event with one value to both
 * services.
 */
using UnityEngine;
using Firebase.Analytics;

public class AnalyticsManager : MonoBehaviour 
{
	void Start() 
	{
		Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
		Firebase.Analytics.FirebaseAnalytics.SetUserProperty("Language",Application.systemLanguage.ToString());
	}

	void OnEnable()
	{
		Level.onScoreSubmitted += OnLevelScoreSubmitted;
	}

	void OnDisable()
	{
		Level.onScoreSubmitted -= OnLevelScoreSubmitted;
	}

	private void OnLevelScoreSubmitted(Level level)
	{
		var score = level.Score();
		// The event name is the level name plus .GameOver, with the score as a string.
		Manager<GoogleAnalytics>.instance.LogEvent(level.name + ".GameOver", score.ToString());
		// The score is sent as both the value parameter and the score parameter, cast to long,
		// together with the level name.
		Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventPostScore, 
							  new [] {new Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterValue, (long)score),
									  new Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterScore, (long)score),
									  new Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterLevel, level.name) });

	}

	public void LogEvent(string name)
	{
		// Without a value, an empty string is still sent to both services.
		LogEvent(name,string.Empty);
	}

	public void LogEvent(string name, string value)
	{
		Manager<GoogleAnalytics>.instance.LogEvent(name,value);
		Firebase.Analytics.FirebaseAnalytics.LogEvent(name, Firebase.Analytics.FirebaseAnalytics.ParameterValue , value);
	}
}
