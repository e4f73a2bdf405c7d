/*
 * Unlocks its achievement after a score submission, if checkOnScoreSubmitted is set, once the
 * level's best score reaches the threshold.
 */
using UnityEngine;

public class AchievementScore : AchievementMono
{
	public int score = 0;
	public bool checkOnScoreUpdate = true;
	public bool checkOnScoreSubmitted = true;

	void OnEnable() 
	{	
		base.OnEnable();
		Level.onScoreChanged += OnScoreChanged;
		Level.onScoreSubmitted += OnScoreSubmitted;

	}
	
	void OnDisable() 
	{
		base.OnDisable();
		Level.onScoreChanged -= OnScoreChanged;
		Level.onScoreSubmitted -= OnScoreSubmitted;

	}
	
	void OnScoreChanged(Level level)
	{
		if(checkOnScoreUpdate && level.Score() == score)
		{
		}
	}

	void OnScoreSubmitted(Level level)
	{
		// Compares BestScore, not the submitted score, so a best of 120 against a threshold of 100
		// unlocks even after a game of 40.
		if(checkOnScoreSubmitted && !isUnlocked() && level.BestScore() >= score)
		{
			UnlockAchievement();
		}
	}
}
