/*
 * Unlocks its achievement from leaderboard events once both the current score and the previous
 * score reach the threshold.
 */
using UnityEngine;

public class AchievementDoubleScore : AchievementMono
{
	public int score = 0;

	void OnEnable() 
	{	
		Leaderboard.onScoreChanged += OnScoreChanged;
		Leaderboard.onBeforeSubmitScore += OnBeforeSubmitScore;
	}

	void OnDisable() 
	{
		Leaderboard.onScoreChanged -= OnScoreChanged;
		Leaderboard.onBeforeSubmitScore -= OnBeforeSubmitScore;
	}

	void OnScoreChanged(Leaderboard leaderboard)
	{
		// On a score change the current score must equal the threshold exactly: score 50 needs
		// Score()==50 and LastScore()>=50.
		if(!isUnlocked() && leaderboard.Score() == score && leaderboard.LastScore() >= score)
		{
			UnlockAchievement();
		}
	}
	
	void OnBeforeSubmitScore(Leaderboard leaderboard)
	{
		// Before a submit, both scores only need to be at or above the threshold.
		if(!isUnlocked() && leaderboard.Score() >= score && leaderboard.LastScore() >= score)
		{
			UnlockAchievement();	
		}
	}
}
