/*
 * Unlocks its achievement on each score submission where the current level's score equals
 * gameOverAt exactly.
 */
using UnityEngine;

public class AchievementGameOverAt : AchievementMono {

	public int gameOverAt = 0;

	void OnEnable()
	{
		base.OnEnable();
		Level.onScoreSubmitted += OnScoreSubmitted;
	}
	
	void OnDisable()
	{
		base.OnDisable();
		Level.onScoreSubmitted -= OnScoreSubmitted;
	}
	
	void OnScoreSubmitted(Level level)
	{
		if(Level.current.Score() == gameOverAt)
		{
			UnlockAchievement();
		}
	}
}
