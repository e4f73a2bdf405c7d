/*
 * Inspector component that resolves its id to the shared Achievement once and caches it.
 * UnlockAchievement either sends the unlock immediately or, when syncOnLevelFinished is set, only
 * marks it pending until the next Level.onFinished. Subclasses that override OnEnable must call
 * base.OnEnable for the deferred path to run.
 */
using UnityEngine;

public class AchievementMono : MonoBehaviour 
{
	public string id = string.Empty;
	public string name = string.Empty;
	public bool showNotification = true;
	public bool syncOnLevelFinished = false;
	/// <summary>
	/// Never reset to false, so every later level finish sends the request again; Achievement
	/// ignores the request once the achievement is unlocked.
	/// </summary>
	private bool pendingUnlock = false;

	private Achievement _achievement = null;

	public Achievement Achievement()
	{
		if(_achievement == null)
			_achievement = Manager<AchievementManager>.instance.AchievementFromId(id);
		return _achievement;
	}

	public void OnEnable() 
	{	
		Level.onFinished += OnLevelFinished;
	}
	
	public void OnDisable() 
	{
		Level.onFinished -= OnLevelFinished;
	}

	public bool isUnlocked()
	{
		return Achievement().isUnlocked();
	}

	public void OnLevelFinished(Level level)
	{
		if(syncOnLevelFinished && pendingUnlock)
		{
			Achievement().UnlockAchievement(showNotification);
		}
	}

	public void UnlockAchievement()
	{
		if(syncOnLevelFinished)
			pendingUnlock = true;
		else
			Achievement().UnlockAchievement(showNotification);
	}
}
