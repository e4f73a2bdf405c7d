/*
 * Logs a Level.GameOver event with the current level's score to Google Analytics each time a level
 * finishes.
 */
using UnityEngine;

public class LogEventOnGameOver : MonoBehaviour {


	void OnEnable()
	{
		Level.onFinished += OnLevelFinished;
	}

	void OnDisable()
	{
		Level.onFinished -= OnLevelFinished;
	}

	void OnLevelFinished(Level level)
	{
		Manager<GoogleAnalytics>.instance.LogEvent("Level.GameOver", Level.current.Score().ToString());
	}
}
