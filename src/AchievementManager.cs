/*
 * Keeps the shared list of Achievement objects in step with Play Game Services. Authentication or
 * LoadAchievements asks the service to reload. The reload-succeeded event then runs
 * UpdateAchievements, which pulls all metadata, creates unknown ids through AchievementFromId,
 * sets each unlock state, stores the id list locally and raises onAchievementsLoaded. Unlock
 * successes from the service, and calls to ReportAchievementFinished, mark the achievement
 * unlocked and raise onAchievementUnlocked. The list is static, so every component that uses this
 * manager sees the same entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class AchievementManager : Manager<AchievementManager>
{
	/// <summary>
	/// AchievementFromId is the only method here that adds entries, and it checks for the id first,
	/// so each id appears once.
	/// </summary>
	public static List<Achievement> achievements = new List<Achievement>();
	private List<GPGAchievementMetadata> achievementsMetadata = new List<GPGAchievementMetadata>();

	public delegate void OnLoadAchievementsSucceededHandler();
	public static event OnLoadAchievementsSucceededHandler onAchievementsLoaded;

	public delegate void OnUnlockAchievementSucceededHandler(Achievement achievement);
	public static event OnUnlockAchievementSucceededHandler onAchievementUnlocked;

	/// <summary>
	/// Asks the service to reload and, without waiting, rebuilds entries from the stored id list.
	/// </summary>
	private void Init()
	{
		LoadAchievements();
		LoadLocalAchievements();
	}

	public void LoadAchievements()
	{
		PlayGameServices.reloadAchievementAndLeaderboardData();
	}
	
	private void LoadLocalAchievements()
	{
		// Reads the id list that SaveLocalAchievements wrote. Empty entries are skipped, and each
		// remaining id goes through AchievementFromId, so ids already present are not added twice.
		List<string> localIds = ObscuredPlayerPrefs.GetStringList("AchievementManager.LocalAchievements",string.Empty,100);
		foreach(string id in localIds)
		{
			if(id != string.Empty)
				AchievementFromId(id);
		}
	}

	private void SaveLocalAchievements()
	{
		List<string> ids = new List<string>();
		foreach(Achievement achievement in achievements)
		{
			ids.Add(achievement.id);
		}
		// Stores every id in the list, locked or not, so LoadLocalAchievements can recreate the
		// full set.
		ObscuredPlayerPrefs.SetStringList("AchievementManager.LocalAchievements",ids);
	}

	/// <summary>
	/// Linear search by id. On a miss it creates, appends and returns a new Achievement, so it
	/// never returns null, and any id passed in becomes an entry that the next save keeps.
	/// </summary>
	public Achievement AchievementFromId(string id)
	{
		foreach(Achievement achievement in achievements)
		{
			if(id == achievement.id)
				return achievement;
		}
	
		Debug.LogWarning("AchievementManager: Adding new achievement: " + id);
		Achievement newAchievement = new Achievement(id);
		achievements.Add(newAchievement);
		return newAchievement;
	}

	#region Event Registration

	void OnEnable()
	{	
		GPGManager.reloadDataForKeySucceededEvent += ReloadDataForKeySucceededEvent;
		GPGManager.unlockAchievementSucceededEvent += UnlockAchievementSucceededEvent;

		// Load achievements on login
		GameServicesManager.onAuthenticationSucceeded += OnAuthenticationSucceeded;
	}
	
	void OnDisable()
	{	
		GPGManager.reloadDataForKeySucceededEvent -= ReloadDataForKeySucceededEvent;
		GPGManager.unlockAchievementSucceededEvent -= UnlockAchievementSucceededEvent;
		
		// Load achievements on login
		GameServicesManager.onAuthenticationSucceeded -= OnAuthenticationSucceeded;
	}
	#endregion	

	public bool Exists(Achievement achievement)
	{
		foreach(Achievement a in achievements)
		{
			if(achievement.id == a.id)
				return true;
		}
		return false;
	}

	private void ReloadDataForKeySucceededEvent(string key)
	{
		// Runs for any reloaded key without checking it, so every successful reload refreshes all
		// achievements.
		_OnAchievementsLoaded();
	}

	private void _OnAchievementsLoaded()
	{
		UpdateAchievements();
		if(onAchievementsLoaded != null)
			onAchievementsLoaded();
	}

	/// <summary>
	/// Marks the achievement unlocked and raises onAchievementUnlocked without contacting the
	/// service; an unknown id is added first.
	/// </summary>
	public void ReportAchievementFinished(string id)
	{
		if(Debug.isDebugBuild)
			Debug.Log("AchievementManager: ReportAchievementFinished: " + id);
		Achievement achievement = AchievementFromId(id);
		UnlockAchievementSucceeded(achievement);
	}

	private void UnlockAchievementSucceededEvent(string id, bool newly)
	{
		if(Debug.isDebugBuild)
			Debug.Log("AchievementManager: UnlockAchievementSucceededEvent: " + id);
		Achievement achievement = AchievementFromId(id);
		UnlockAchievementSucceeded(achievement);
	}
	
	private void UnlockAchievementSucceeded(Achievement achievement)
	{
		// Writes both the in-memory flag and the stored flag, but does not save preferences.
		achievement.SetUnlocked(true);

		if(Debug.isDebugBuild)
			Debug.Log("AchievementManager: UnlockAchievementSucceeded: " + achievement.name);

		if(onAchievementUnlocked != null)
			onAchievementUnlocked(achievement);
	}

	#region Event Handlers

	// Called when loading and login from settings screen
	void OnAuthenticationSucceeded()
	{
		LoadAchievements();
	}
	#endregion

	/// <summary>
	/// Counts entries unlocked either by service state or by the stored local flag.
	/// </summary>
	public int UnlockCount()
	{
		int count = 0;
		foreach(Achievement achievement in achievements)
		{
			if(achievement.isUnlocked())
				count ++;
		}
		return count;
	}
	
	public void UpdateAchievements()
	{
		if(Debug.isDebugBuild) 
			Debug.Log("AchievementManager: Updating Achievements");
		// Replaces the cached metadata with the service's current list; ids not yet known are
		// created while matching.
		achievementsMetadata = PlayGameServices.getAllAchievementMetadata();
		
		foreach(GPGAchievementMetadata data in achievementsMetadata)
		{
			Achievement achievement = AchievementFromId(data.achievementId);

			if(achievement != null)
			{
				if (data.state == 0) // REVEALED = 1; UNLOCKED = 0
				{
					achievement.description = data.achievementDescription;
					achievement.SetUnlocked(true); // set unlocked. Documentation says it's 1 but it's actually 0
				} 
				else
				{
				  	// Any state other than 0 clears both flags, overwriting the stored local flag
				  	// with false, so the service state overrides an earlier local unlock.
				  	achievement.SetUnlocked(false);
				}
			}
		}

		// Persisting after the update means ids first seen in this metadata are rebuilt on the
		// next load.
		SaveLocalAchievements();

		LogAchievements();
	}
	
	public void LogAchievements()
	{
		if(Debug.isDebugBuild)
		{
			Debug.Log("ACHIEVEMENTS");
			foreach(Achievement achievement in achievements)
			{
				Debug.Log(achievement.name);
				Debug.Log(achievement.id);
				Debug.Log("isUnlocked:" + achievement.isUnlocked());
			}
		}
	}
	
	/// <summary>
	/// Increments an achievement if it's not complete.
	/// </summary>
	public void IncrementAchievement(Achievement achievement, int numSteps)
	{
		// Only sends the step count to the service; the local Achievement is not changed here.
		PlayGameServices.incrementAchievement(achievement.id, numSteps);
	}
	
	/// <summary>
	/// Reveals an achievement to the user.
	/// </summary>
	public void RevealAchievement(Achievement achievement)
	{
		PlayGameServices.revealAchievement(achievement.id);
	}
}
