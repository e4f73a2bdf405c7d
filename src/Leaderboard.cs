/*
 * Keeps a running session score in an ObscuredInt and a history of submitted scores, newest first,
 * persisted through ObscuredPlayerPrefs under a key built from id. Scores() caches that list
 * behind a dirty flag, and the best, sum and average derived from it stay cached until SaveScore
 * clears them. SubmitScore checks the limits, saves the score, compares it with the best read
 * before the save, and raises static events around each step. On Awake, a nonzero best score from
 * a legacy key is folded into the history.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Leaderboard : MonoBehaviour {
	
	public string id = "Change ME!";
	public string name = string.Empty;
	public bool legacy = true;
	public int minLimit = 0;
	public int maxLimit = 100000;
	public int decimalPlaces = 0;
	public enum Ordering { LargerIsBetter, SmallerIsBetter }
	public Ordering ordering;
	
	public delegate void OnAddScoreHandler(Leaderboard leadboard, int score);
	public static event OnAddScoreHandler onAddScore;
	
	public delegate void OnScoreChangedHandler(Leaderboard leadboard);
	public static event OnScoreChangedHandler onScoreChanged;
	
	public delegate void OnScoreSavedHandler(Leaderboard leadboard);
	public static event OnScoreSavedHandler onScoreSaved;
	
	
	public delegate void OnAfterSubmitScoreHandler(Leaderboard leadboard);
	public static event OnAfterSubmitScoreHandler onAfterSubmitScore;
	
	public delegate void OnBeforeSubmitScoreHandler(Leaderboard leadboard);
	public static event OnBeforeSubmitScoreHandler onBeforeSubmitScore;
	
	public delegate void OnBestScoreUpdateHandler(Leaderboard leadboard);
	public static event OnBestScoreUpdateHandler onBestScoreUpdate;
	
	[HideInInspector]public bool isBestScore;
	
	[HideInInspector]public ObscuredInt _score = 0;
	
	[HideInInspector]public ObscuredInt sumOfAllScoresSession;
	[HideInInspector]public ObscuredInt totalScoresSubmittedSession;
		
	void Awake(){
		FormatId();
		UpdateOldBestScore();
	}
	
	public void FormatId(){
	}
	
	void UpdateOldBestScore(){
		if(legacy){
			int oldBestScore = GetOldBestScore();
			UpdateOldBestScore(oldBestScore);
		}
	}
	
	/// <summary>
	/// Inserts s at the front of the history only when it is nonzero and not already in it, so
	/// later Awakes do not add it again. Setting dirty and clearing the cached best make the next
	/// reads see it.
	/// </summary>
	void UpdateOldBestScore(int s){
		if(legacy){
			List<int> oldScores = Scores();
			if(s != 0 && !oldScores.Contains(s)){
				oldScores.Insert(0, s);
				ObscuredPlayerPrefs.SetIntList(Key() + ".Scores", oldScores);
				ObscuredPlayerPrefs.Save();
				dirty = true;
				_bestScore = null;
			}
		}
	}
	
	int GetOldBestScore(){
		return ObscuredPlayerPrefs.GetInt("scoreManager.bestScore", 0);
	}
	
	public string prettyScore(){
		return formatScore(Score());
	}
	
	public string prettyLastScore(){
		return formatScore(LastScore());
	}
	
	public string prettyBestScore(){
		return formatScore(BestScore());
	}
	
	/// <summary>
	/// Divides by 10 raised to decimalPlaces: with 2 places dec becomes 100, so 1234 is shown as
	/// 12.34. With zero or negative places the integer is printed as is.
	/// </summary>
	public string formatScore(int score){
		if(decimalPlaces >= 1){
			int dec = 10;
			
			for(int i = 1; i < decimalPlaces; i++){
				dec *= 10;
			}
			
			return ((double)score / (double)dec).ToString();
		}
		return score.ToString();
	}
	
	public void AddScore(int v){
		int s = Score() + v;
		SetScore(s);
		
		if(onAddScore != null){
			onAddScore(this, v);
		}
	}
	
	public void RemoveScore(int v){
		int s = Score() - v;
		
		if(s < 0){
			s = 0;
		}
		
		SetScore(s);
	}
	
	public void SetScore(int v){
		// isBestScore is set only by OnBestScore and cleared only here, so after a new best it
		// stays true until the score is set again.
		isBestScore = false;
		_score = v;
		
		if(onScoreChanged != null){
			onScoreChanged(this);
		}
	}
	
	public int Score(){
		return _score;
	}
	
	int? _bestScore;
	int? _sumOfAllScores;
	float? _averageScore;
	
	public float AverageScore(){
		if(_averageScore == null){
			// The integer division runs before the cast and drops the fraction: a sum of 7 over 2
			// scores gives 3. With one score, or a sum that is not positive, the result is 0.
			if(SumOfAllScores() <= 0 || ScoresCount() <= 1){
				_averageScore = 0;
			} else {
				_averageScore = (float)(SumOfAllScores() / ScoresCount());
			}
		}
		
		return (float)_averageScore;
	}
	
	public float AverageSessionScore(){
		if((int)sumOfAllScoresSession == 0 || (int)totalScoresSubmittedSession <= 1){
			return 0;
		} else {
			float avg = ((int)sumOfAllScoresSession / (int)totalScoresSubmittedSession);
			return avg;
		}
	}
	
	public string Key(){
		return "Leaderboard." + id;
	}
	
	bool dirty = true;
	List<int> _scores = new List<int>();
	public List<int> Scores(){
		// Reloads from prefs only when dirty. The cached list itself is returned, so a caller that
		// changes it changes the cache.
		if(dirty){
			_scores = new List<int>(ObscuredPlayerPrefs.GetIntList(Key() + ".Scores"));
			dirty = false;
		}
		
		return _scores;
	}
	
	public int LastScore(){
		List<int> scores = Scores();
		
		if(scores.Count > 0){
			return scores[0];
		}
		
		return 0;
	}
	
	/// <summary>
	/// Cached best of the history by the ordering: its maximum, or its minimum when smaller is
	/// better. It is 0 when the history is empty.
	/// </summary>
	public int BestScore(){
		if(_bestScore == null){
			// Update _bestScore
			if(_bestScore == null){
				// SmallerIsBetter seeds the scan with the newest score, so a 0 seed cannot beat
				// positive scores; LargerIsBetter seeds with 0.
				_bestScore = ordering == Ordering.SmallerIsBetter && ScoresCount() > 0 ? Scores()[0] : 0;
			}
		
			List<int> scores = Scores();
			foreach(int s in scores){
				if(ordering == Ordering.SmallerIsBetter ? s < _bestScore : s > _bestScore)
					_bestScore = s;
			}
		}
		return (int)_bestScore;
	}
	
	public int ScoresCount(){
		List<int> scores = Scores();
		return scores.Count;
	}
	
	public int SumOfAllScores(){
		if(_sumOfAllScores == null){
			_sumOfAllScores = 0;
			
			List<int> scores = Scores();
			foreach(int s in scores){
				_sumOfAllScores += s;
			}
		}
		
		return (int)_sumOfAllScores;
	}
	
	public void SubmitScore(){
		SubmitScore(_score);
	}
	
	public virtual void SubmitScore(int s){
		// Out-of-range scores are dropped with no event and no save; both limits are inclusive.
		if(s < minLimit || s > maxLimit){
			return;
		}
		
		if(onBeforeSubmitScore != null){
			onBeforeSubmitScore(this);
		}
		
		// The best is read before SaveScore clears the cached best, so s is compared against the
		// history without it.
		int oldBest = BestScore();
		SaveScore(s);
		
		if(ordering == Ordering.LargerIsBetter){
			if(s > oldBest){
				_bestScore = s;
				OnBestScore();
			}
		} else if(ordering == Ordering.SmallerIsBetter){
			// The first score of an empty history is its best.
			if(s < oldBest || ScoresCount() == 1){
				_bestScore = s;
				OnBestScore();
			}
		} else {
			_bestScore = null;
		}
		
		if(onAfterSubmitScore != null){
			onAfterSubmitScore(this);
		}
	}
	
	public void SaveScore(int value){
		// dirty is set after the write so the next Scores() reloads the saved list. The cleared
		// caches are rebuilt on their next read.
		_scores = Scores();
		_scores.Insert(0, value);
		ObscuredPlayerPrefs.SetIntList(Key() + ".Scores", _scores);
		ObscuredPlayerPrefs.Save();
		dirty = true;
		_bestScore = null;
		
		_averageScore = null;
		_sumOfAllScores = null;
		
		if(onScoreSaved != null){
			onScoreSaved(this);
		}
	}
	
	void OnBestScore(){
		isBestScore = true;
		
		if(onBestScoreUpdate != null){
			onBestScoreUpdate(this);
		}
	}
}
