/*
 * Connects one local Leaderboard to Play Game Services. At game over, a best score is marked
 * pending in stored preferences and then submitted. The submit-succeeded event clears the pending
 * flag, so a score that failed, or was made while signed out, is sent again on the next sign-in.
 * Sign-in also loads the player's all-time score, and a server score higher than the local best
 * replaces it. Submit results are raised again as static events that carry this component.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class GameServicesLeaderboard : MonoBehaviour
{
	public Leaderboard leaderboard;

	public delegate void OnScoreSubmittedFailed(GameServicesLeaderboard leadboard);
	public delegate void OnScoreSubmittedSucceeded(GameServicesLeaderboard leadboard);
	public static event OnScoreSubmittedFailed onScoreSubmittedFailed;
	public static event OnScoreSubmittedSucceeded onScoreSubmittedSucceeded;

	void Awake()
	{
		// Falls back to a Leaderboard on the same GameObject; every other method dereferences this
		// field.
		if(leaderboard == null)
			leaderboard = GetComponent<Leaderboard>();
	}

	#region Event Registration
	private void OnEnable()
	{
		Level.onGameOver += OnGameOver;

		// Listen to events fired from various GameServices methods
		GPGManager.userSignedOutEvent += userSignedOutEvent;
		GPGManager.authenticationSucceededEvent += userSignedInEvent;
		GPGManager.loadScoresSucceededEvent += LoadScoresSucceededEvent;
		GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
	}
	private void OnDisable()
	{
		Level.onGameOver -= OnGameOver;

		GPGManager.userSignedOutEvent -= userSignedOutEvent;
		GPGManager.authenticationSucceededEvent -= userSignedInEvent;
		GPGManager.loadScoresSucceededEvent -= LoadScoresSucceededEvent;
		GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
	}
	#endregion

	private void OnGameOver(Level level)
	{
		if(leaderboard.isBestScore)
		{		
			// Pending is set before submitting, so the flag survives if the submit fails or the
			// player is not signed in.
			SetPending(true);
			SubmitScore(leaderboard.Score());
		}
	}

	public void playerAuthenticated()
	{
		userSignedInEvent();
	}

	public void playerLoggedOut()
	{
     	userSignedOutEvent();
	}

	private void userSignedOutEvent()
	{
	}

	private void userSignedInEvent(string param)
	{
		userSignedInEvent();
	}

	private void userSignedInEvent()
	{
		// Sends any pending best score first, then requests the player's stored score from the
		// service.
		SubmitPendingScore();
		// Get all scores for the leaderboard
		LoadAllLocalLeaderboardData();
	}

	private void LoadScoresSucceededEvent(List<GPGScore> scores)
	{
		GPGPlayerInfo playerInfo = PlayGameServices.getLocalPlayerInfo();
		foreach(GPGScore score in scores)
		{
			// Only the local player's entry for this leaderboard id counts.
			if(score.leaderboardId == leaderboard.id && score.playerId == playerInfo.playerId)
			{
				// The server value can only raise the local best, never lower it.
				if(score.value > leaderboard.BestScore())
				{
					leaderboard.SaveScore((int)score.value); // save local score if server score is higher
				}
			}
		}
		
		if(Debug.isDebugBuild)
		{
			Debug.Log("loadScoresSucceededEvent");
			Utils.logObject(scores);
		}
	}

	public void LoadAllLocalLeaderboardData()
	{
		// All-time scope, personal only and not social, so the request targets the local player's
		// own score.
		bool personalOnly = true;
		bool socialOnly = false;
		PlayGameServices.loadScoresForLeaderboard(leaderboard.id, GPGLeaderboardTimeScope.AllTime, personalOnly, socialOnly);
	}

	private void submitScoreSucceededEvent(string leaderboardId, Dictionary<string,object> scoreReport)
	{
		// Clearing pending stops SubmitPendingScore from sending the score again on later
		// sign-ins.
		SetPending(false);
		if(onScoreSubmittedSucceeded != null)
			onScoreSubmittedSucceeded(this);
	}
	
	private void submitScoreFailedEvent(string leaderboardId, string error)
	{
		// Pending stays set, so the best score is sent again on the next sign-in or submit call.
		if(onScoreSubmittedFailed != null)
			onScoreSubmittedFailed(this);
	}

	public void SubmitScore(int s)
	{
		SubmitPendingScore();
	}

	public bool isPending()
	{
		// The key is the leaderboard's Key() plus .Pending; a missing key means nothing waits to
		// be sent.
		return ObscuredPlayerPrefs.GetBool(leaderboard.Key() + ".Pending",false);
	}

	public void SetPending(bool pending)
	{
		ObscuredPlayerPrefs.SetBool(leaderboard.Key() + ".Pending",pending);
	}
	
	public void SubmitPendingScore()
	{		
		// Sends nothing unless the player is signed in and a score is pending; the value sent is
		// always the stored BestScore.
		if(Manager<GameServicesManager>.instance.isSignedIn() && isPending())
		{
			PlayGameServices.submitScore(leaderboard.id, leaderboard.BestScore(), string.Empty);		
		}
	}
	
	public void ShowLeaderboard()
	{
		Prime31.PlayGameServices.showLeaderboard(leaderboard.id);
	}
}
