/*
 * Initializes Play Game Services at start, optionally signs in, and raises the service's
 * authentication results again as its own static events for other managers. ShowLeaderboards and
 * ShowAcheievements open the service UI directly when signed in. Otherwise they set a flag and
 * start sign-in, and the success handler opens the requested UI. Both flags are cleared after any
 * success or failure, so a failed sign-in does not open the UI on a later one.
 */
using UnityEngine;
using Prime31;

public class GameServicesManager : Manager<GameServicesManager>
{
	// Event Delegates
	public delegate void AuthenticationSucceededHandler();
	public delegate void AuthenticationFailedHandler();
	
	// Events
	public static event AuthenticationSucceededHandler onAuthenticationSucceeded;
	public static event AuthenticationFailedHandler onAuthenticationFailed;

	public bool authenticateOnStart = true;
	private bool showAchievementsOnAuthenication = false;
	private bool showLeaderboardsOnAuthenication = false;

	#region GPGSManager
	private void Start()
	{
		PlayGameServices.init(null,false,true,true);
		if(authenticateOnStart)
			Authenticate();
	}
	#endregion

	#region Event Registration

	void OnEnable()
	{	
		GPGManager.authenticationSucceededEvent += AuthenticationSucceeded;
		GPGManager.authenticationFailedEvent += AuthenticationFailed;
	}
	
	void OnDisable()
	{	
		GPGManager.authenticationSucceededEvent -= AuthenticationSucceeded;
		GPGManager.authenticationFailedEvent -= AuthenticationFailed;
	}
	#endregion

	private void AuthenticationFailed(string e)
	{
		if(onAuthenticationFailed != null)
			onAuthenticationFailed();
		showAchievementsOnAuthenication = false;
		showLeaderboardsOnAuthenication = false;
	}

	#region Event Handlers
	void AuthenticationSucceeded()
	{
		AuthenticationSucceeded("");
	}
	
	void AuthenticationSucceeded(string e)
	{			
		if(Debug.isDebugBuild)
			Debug.Log("GameServicesManager: AuthenticationSucceeded");
		// Listeners run before any requested UI opens, so AchievementManager, for example, starts
		// its reload first.
		if(onAuthenticationSucceeded != null)
			onAuthenticationSucceeded();

		// Flags set by ShowLeaderboards or ShowAcheievements while signed out are acted on here.
		if(showLeaderboardsOnAuthenication)
			_ShowLeaderboards();
		if(showAchievementsOnAuthenication)
			_ShowAcheievements();
		
		// Cleared after use, so a sign-in started elsewhere later does not reopen the UI.
		showAchievementsOnAuthenication = false;
		showLeaderboardsOnAuthenication = false;
	}

	#endregion

	#region Static Methods

	public bool isSignedIn()
	{
		return PlayGameServices.isSignedIn();
	}
	
	public static void Authenticate()
	{
		PlayGameServices.authenticate();
	}
	
	public void ShowLeaderboards()
	{				
		if(Debug.isDebugBuild)
			Debug.Log("IS SIGNED IN:" + isSignedIn());

		if(!isSignedIn())
		{
			showLeaderboardsOnAuthenication = true;
			Authenticate();
		} else {
			_ShowLeaderboards();
		}
	}
	
	private void _ShowLeaderboards()
	{
		PlayGameServices.showLeaderboards();
	}
	
	public void ShowAcheievements()
	{	
		if(!isSignedIn())
		{
			showAchievementsOnAuthenication = true;
			Authenticate();
		} else {
			_ShowAcheievements();
		}
	}

	private void _ShowAcheievements()
	{
		PlayGameServices.showAchievements();
	}
	#endregion
}
