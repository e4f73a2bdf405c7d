/*
 * Unlocks its achievement when the Level assigned in the inspector raises onCompleted.
 */
using UnityEngine;

public class AchievementLevelCompleted : AchievementMono {

	public Level level;

	void OnEnable() 
	{	
		Level.onCompleted += OnLevelCompleted;
	}
	
	void OnDisable() 
	{
		Level.onCompleted -= OnLevelCompleted;
	}
	
	void OnLevelCompleted(Level l)
	{
		if(l == level)
		{
			UnlockAchievement();
		}
	}
}
