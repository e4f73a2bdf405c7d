/*
 * Tracks whether one achievement is unlocked, using an in-memory flag together with a stored
 * per-id preference. It also forwards unlock requests to Play Game Services unless the static
 * disableAll switch is set. UnlockAchievement only sends the request; the unlocked state is set
 * later, when the success callback calls SetUnlocked.
 */
using UnityEngine;

public class Achievement {

	/// <summary>
	/// Only SetUnlocked changes this field, and isUnlocked also checks the stored flag, so this can
	/// be false while the achievement still reports unlocked.
	/// </summary>
	private bool _isUnlocked = false;
	public string id = string.Empty;
	public string name = string.Empty;
	[HideInInspector]
	public string description = string.Empty;

	public static bool disableAll = false;

	public Achievement(string _id)
	{
		id = _id;
		FormatId();
	}

	public void FormatId()
	{
	}

	public void SetUnlocked(bool v)
	{
		_isUnlocked = v;
		// Passes save=false, so the stored value is written but not saved here.
		SetUnlockLocally(v,false);
	}

	public bool isUnlocked()
	{
		return _isUnlocked || isUnlockedLocally();
	}

	public bool isUnlockedLocally()
	{
		// The key has the form Achievement.<id>.unlocked, so id abc gives
		// Achievement.abc.unlocked; a missing key reads as false.
		return ObscuredPlayerPrefs.GetBool("Achievement." + id + ".unlocked",false);
	}

	public void UnlockLocally()
	{
		UnlockLocally(true);
	}

	public void UnlockLocally(bool save)
	{
		if(!isUnlockedLocally())
			SetUnlockLocally(true,save);
	}

	public void SetUnlockLocally(bool value, bool save)
	{
		ObscuredPlayerPrefs.SetBool("Achievement." + id + ".unlocked", value);
		if(save)
			ObscuredPlayerPrefs.Save();
	}

	public void UnlockAchievement(bool showsCompletionNotification)
	{	
		if(isUnlocked())
		{
			if(Debug.isDebugBuild)
				Debug.Log("AlreadyUnlocked: " + name);	
			return;
		}	
		
		if(Debug.isDebugBuild) 
			Debug.Log("UnlockAchievement: " + name);

		if(disableAll)
		{
			Debug.Log ("Achievements have been disabled!");
			return;
		}

		Prime31.PlayGameServices.unlockAchievement (id, showsCompletionNotification);
	}
}
