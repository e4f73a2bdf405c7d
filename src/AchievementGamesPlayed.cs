/*
 * Unlocks its achievement on any score submission once the games-played count reaches gamesPlayed;
 * Achievement ignores repeat requests once it is unlocked.
 */
using UnityEngine;

public class AchievementGamesPlayed : AchievementMono {

	public int gamesPlayed = 0;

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
		if(Manager<LevelManager>.instance.GamesPlayed() >= gamesPlayed)
		{
			UnlockAchievement();
		}
	}
}
