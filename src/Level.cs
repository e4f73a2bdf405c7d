/*
 * Runs one level through load, play and finish, and hands its score to the Leaderboard on the same
 * object. Load marks the level current and zeroes the score; after levelLoadDelay it either loads
 * sceneName or, when virtualLoad is set, finishes loading at once. OnLevelLoaded resets state and
 * may call Play, which after levelPlayDelay starts a repeating UpdateTime tick. GameOver is
 * reached by a direct call, by running out of lives or by the time limit; it submits the score and
 * calls OnGameOver after a delay. Wins, losses, completion and lock state persist through
 * ObscuredPlayerPrefs under keys built from id, and static events announce each step.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Awake falls back to GetComponent when leaderboard is unassigned, and this attribute makes that
/// component present.
/// </summary>
[RequireComponent(typeof(Leaderboard))]
public class Level : MonoBehaviourBase {
	
	public string id;
	public string tag;
	public string name;
	public string sceneName;
	public string description;
	
	public bool isCurrent;
	public bool lockedByDefault;
	
	public bool virtualLoad = false;
	public bool loadOnStart = false;
	public bool playOnLoaded = false;
	
	public Leaderboard leaderboard;
	
	public float timeLimit;
	
	public static Level current {
		get{
			return LevelManager.instance.GetCurrent();
		}
		
		// Before the switch, the outgoing level is marked finished and not playing, so its pending
		// UpdateTime tick stops on its next run.
		set{
			if(LevelManager.instance.GetCurrent() != null){
				LevelManager.instance.GetCurrent().isPlaying = false;
				LevelManager.instance.GetCurrent().isFinished = true;
			}
			LevelManager.instance.SetCurrent(value);
		}
	}
	
	[HideInInspector]public float gameOverDelay;
	public float levelLoadDelay;
	public float levelPlayDelay;
	public float levelFailedDelay;
	public float levelSucceededDelay;
	
	[HideInInspector]public float lifeTimeElapsed;
	[HideInInspector]public float timeElapsed;
	
	[HideInInspector]public bool isLoaded;
	[HideInInspector]public bool isLoading;
	[HideInInspector]public bool isPlaying;
	[HideInInspector]public bool isFinishing;
	[HideInInspector]public bool isFinished;
	
	public UnityEngine.Events.UnityEvent OnLoading;
	public UnityEngine.Events.UnityEvent OnFinished;
	
	public delegate void OnPlayHandler(Level level);
	public static event OnPlayHandler onPlay;
	/// <summary>
	/// onStarting fires even when _Play later returns early. CancelInvoke keeps at most one delayed
	/// _Play pending.
	/// </summary>
	public virtual void Play(){
		if(onStarting != null){
			onStarting(this);
		}
		
		if(levelPlayDelay > 0){
			CancelInvoke("_Play");
			Invoke("_Play", levelPlayDelay);
		} else {
			_Play();
		}
	}
	
	[HideInInspector]
	public bool isTimeLimitReached {
		// A timeLimit of zero or below means no limit.
		get {return (timeElapsed >= timeLimit && timeLimit > 0);}
	}
	
	[HideInInspector]
	public float timeRemaining {
		get {
			float t = timeLimit - timeElapsed;
			
			if(t < 0){
				t = 0;
			}
			
			return t;
		}
	}
	
	[HideInInspector]
	public float timeElapsedPercent {
		// Percent of timeLimit: 15 seconds of a 60 second limit gives 25.
		get { return timeElapsed / timeLimit * 100; }
	}
	
	[HideInInspector]
	public float timeRemainingPercent {
		get { return timeRemaining / timeLimit * 100; }
	}
	
	public virtual void _Play(){
		// Only a loaded level that is not finishing, finished or already playing starts. This
		// guard also makes a delayed _Play do nothing once the level has ended.
		if(!isLoaded || isFinishing || isFinished || isPlaying){
			return;
		}
		
		isPlaying = true;
		
		timeElapsed = 0;
		CancelInvoke("UpdateTime");
		// Restarts the tick from zero elapsed time; the first UpdateTime runs after timeRepeatRate
		// seconds.
		InvokeRepeating("UpdateTime", timeRepeatRate, timeRepeatRate);
		
		if(onPlay != null){
			onPlay(this);
		}
		
		if(onStarted != null){
			onStarted(this);
		}
	}
	
	public delegate void OnLoadingHandler(Level level);
	public static event OnLoadingHandler onLoading;
	
	public delegate void OnLoadHandler(Level level);
	public static event OnLoadHandler onLoad;
	
	public delegate void OnLoadedHandler(Level level);
	public static event OnLoadedHandler onLoaded;
	
	public delegate void OnChangedHandler(Level level);
	public static event OnChangedHandler onChanged;
	
	public delegate void OnCompletedHandler(Level level);
	public static event OnCompletedHandler onCompleted;
	
	public delegate void OnLockedHandler(Level level);
	public static event OnLockedHandler onLocked;
	
	public delegate void OnUnlockedHandler(Level level);
	public static event OnUnlockedHandler onUnlocked;
	
	public delegate void OnGameOverHandler(Level level);
	public static event OnGameOverHandler onGameOver;
	
	public delegate void OnFinishingHandler(Level level);
	public static event OnFinishingHandler onFinishing;
	
	public delegate void OnFinishedHandler(Level level);
	public static event OnFinishedHandler onFinished;
	
	public delegate void OnUpdateTimeHandler(Level level);
	public static event OnUpdateTimeHandler onTimeChanged;
	
	public delegate void OnScoreChangedHandler(Level level);
	public static event OnScoreChangedHandler onScoreChanged;
	
	public delegate void OnAddedWinChangedHandler(Level level);
	public static event OnAddedWinChangedHandler onAddedWin;
	
	public delegate void OnWinsChangedHandler(Level level);
	public static event OnWinsChangedHandler onWinsChanged;
	
	public delegate void OnAddedLossChangedHandler(Level level);
	public static event OnAddedLossChangedHandler onAddedLoss;
	
	public delegate void OnLossesChangedHandler(Level level);
	public static event OnLossesChangedHandler onLossesChanged;
	
	public delegate void OnAddScoreHandler(Level level, int score);
	public static event OnAddScoreHandler onAddScore;
	
	public delegate void OnSetScoreHandler(Level level, int score);
	public static event OnSetScoreHandler onSetScore;
	
	public delegate void OnBestScoreHandler(Level level);
	public static event OnBestScoreHandler onBestScore;
	
	public int startingLives = 1;
	/// <summary>
	/// Lives for this play. Init resets them to startingLives on each load, and they are not
	/// persisted.
	/// </summary>
	ObscuredInt _lives = 1;
	
	public delegate void onLivesChangedHandler(Level level);
	public static event onLivesChangedHandler onLivesChanged;
	
	public int startingHealth = 100;
	ObscuredInt _health = 100;
	
	public delegate void onHealthChangedHandler(Level level);
	public static event onHealthChangedHandler onHealthChanged;
	
	public delegate void onRemoveLifeHandler(Level level);
	public static event onRemoveLifeHandler onRemoveLife;
	
	public delegate void OnScoreSubmittedHandler(Level level);
	public static event OnScoreSubmittedHandler onScoreSubmitted;
	
	public delegate void OnScoreSubmittingHandler(Level level);
	public static event OnScoreSubmittingHandler onScoreSubmitting;
	
	public delegate void OnTimeLimitReachedHandler(Level level);
	public static event OnTimeLimitReachedHandler onTimeLimitReached;
	
	[HideInInspector]public string gameOverMessage = "Game Over";
	public string levelFailedMessage = "Game Over";
	public string levelSucceededMessage = "Game Over";
	
	public delegate void OnFailedHandler(Level level);
	public static event OnFailedHandler onFailed;
	
	public delegate void OnSucceededHandler(Level level);
	public static event OnSucceededHandler onSucceeded;
	
	public delegate void OnStartingHandler (Level level);
	public static event OnStartingHandler onStarting;
	
	public delegate void OnStartedHandler (Level level);
	public static event OnStartedHandler onStarted;
	
	public bool timeEditable = true;
	
	public float timeSpeedRate = 1;
	public float timeRepeatRate = 1;
	
	
	void Awake () {
		if(leaderboard == null){
			leaderboard = GetComponent<Leaderboard>();
		}
	}
	
	void Start () {
		if(loadOnStart){
			Load();
		}
	}
	
	/// <summary>
	/// Called once loading completes. Clearing isFinishing and isFinished here lets _Play and
	/// GameOver run again after a reload.
	/// </summary>
	void Init(){
		isLoaded = true;
		isLoading = false;
		isFinished = false;
		isFinishing = false;
		
		SetLives(startingLives);
	}
	
	/// <summary>
	/// Every enabled level listens to the static LevelManager event; OnChanged re-raises it as
	/// Level.onChanged only for the level that became current.
	/// </summary>
	public void OnEnable(){
		LevelManager.onChanged += OnChanged;
	}
	
	public void OnDisable(){
		LevelManager.onChanged -= OnChanged;
	}
	
	public bool isCompleted(){
		return ObscuredPlayerPrefs.GetBool(Key() + ".isCompleted", false);
	}
	
	public void SetCompleted(bool value){
		ObscuredPlayerPrefs.SetBool(Key() + ".isCompleted", value);
		ObscuredPlayerPrefs.Save();
		
		if(value == true){
			if(onCompleted != null){
				onCompleted(this);
			}
		}
	}
	
	public bool isLocked(){
		// With no stored value, the level falls back to lockedByDefault.
		return ObscuredPlayerPrefs.GetBool(Key() + ".isLocked", lockedByDefault);
	}
	
	public void Unlock(){
		ObscuredPlayerPrefs.SetBool(Key() + ".isLocked", false);
		ObscuredPlayerPrefs.Save();
		
		if(onUnlocked != null){
			onUnlocked(this);
		}
	}
	
	public void Lock(){
		ObscuredPlayerPrefs.SetBool(Key() + ".isLocked", true);
		ObscuredPlayerPrefs.Save();
		
		if(onLocked != null){
			onLocked(this);
		}
	}
	
	public string Key(){
		return "Level." + id;
	}
	
	public int GamesPlayed(){
		// Each submitted score is one entry in the leaderboard history, so the count of entries is
		// the number of games played.
		return leaderboard.ScoresCount();
	}
	
	public int Score(){
		return leaderboard.Score();
	}
	
	public int LastScore(){
		return leaderboard.LastScore();
	}
	
	public int BestScore(){
		return leaderboard.BestScore();
	}
	
	public void AddScore(int score){
		// The leaderboard raises its own score events first, then the level raises its own.
		leaderboard.AddScore(score);
		
		if(onAddScore != null){
			onAddScore(this, score);
		}
		
		if(onScoreChanged != null){
			onScoreChanged(this);
		}
	}
	
	public void RemoveScore(int score){
		leaderboard.RemoveScore(score);
		
		if(onScoreChanged != null){
			onScoreChanged(this);
		}
	}
	
	public void SetScore(int score){
		leaderboard.SetScore(score);
		
		if(onSetScore != null){
			onSetScore(this, score);
		}
		
		if(onScoreChanged != null){
			onScoreChanged(this);
		}
	}
	
	public void AddWin(){
		int wins = Wins() + 1;
		SetWins(wins);
		
		if(onAddedWin != null){
			onAddedWin(this);
		}
	}
	
	public int Wins(){
		return ObscuredPlayerPrefs.GetInt(Key() + ".Wins", 0);
	}
	
	public void SetWins(int wins){
		ObscuredPlayerPrefs.SetInt(Key() + ".Wins", wins);
		ObscuredPlayerPrefs.Save();
		
		if(onWinsChanged != null){
			onWinsChanged(this);
		}
	}
	
	public void AddLoss(){
		int losses = Losses() + 1;
		SetLosses(losses);
		
		if(onAddedLoss != null){
			onAddedLoss(this);
		}
	}
	
	public int Losses(){
		return ObscuredPlayerPrefs.GetInt(Key() + ".Losses", 0);
	}
	
	public void SetLosses(int losses){
		ObscuredPlayerPrefs.SetInt(Key() + ".Losses", losses);
		ObscuredPlayerPrefs.Save();
		
		if(onLossesChanged != null){
			onLossesChanged(this);
		}
	}
	
	public int Lives(){
		return _lives;
	}
	
	public void AddLives(int lives){
		int l = Lives() + lives;
		
		SetLives(l);
	}
	
	public void SetLives(int lives){
		_lives = lives;
		
		if(onLivesChanged != null){
			onLivesChanged(this);
		}
	}
	
	public void RemoveLife(){
		RemoveLives(1);
		
		if(onRemoveLife != null){
			onRemoveLife(this);
		}
		
		// Only an exact drop to 0 ends the game. It does so through the parameterless GameOver,
		// which takes the succeeded path.
		if(Lives() == 0){
			GameOver();
		}
	}
	
	public void RemoveLives(int lives){
		int l = Lives() - lives;
		
		SetLives(l);
		
		
		// lifeTimeElapsed measures time since the last life was lost; Update adds to it while
		// playing.
		lifeTimeElapsed = 0;
	}
	
	public float AverageScore(){
		return leaderboard.AverageScore();
	}
	
	public void SubmitScore(){
		if(onScoreSubmitting != null){
			onScoreSubmitting(this);
		}
		leaderboard.SubmitScore();
		
		// Load's SetScore(0) clears isBestScore, so within one play the flag is true here only
		// when a submit produced a new best.
		if(leaderboard.isBestScore && onBestScore != null){
			onBestScore(this);
		}
		
		if(onScoreSubmitted != null){
			onScoreSubmitted(this);
		}
	}
	
	public string PrettyScore(){
		return leaderboard.prettyScore();
	}
	
	public string PrettyLastScore(){
		return leaderboard.prettyLastScore();
	}
	
	public string PrettyBestScore(){
		return leaderboard.prettyBestScore();
	}
	
	public void OnChanged(Level level){
		if(level == this && onChanged != null){
			onChanged(this);
		}
	}
	
	public virtual void Load(){
		if(this != current){
			// Becoming current first marks any previous current level as finished.
			current = this;
		}

		timeElapsed = 0;
		lifeTimeElapsed = 0;
		
		isLoading = true;
		
		// Zeroing the score also clears the leaderboard's isBestScore flag.
		SetScore(0);
		
		if(onLoading != null){
			onLoading(this);
		}
		
		OnLoading.Invoke();
		
		if(levelLoadDelay <= 0){
			_Load();
		} else {
			Invoke("_Load", levelLoadDelay);
		}
	}
	
	public virtual void _Load(){
		if(onLoad != null){
			onLoad(this);
		}
		
		if(!virtualLoad){
			// For a real scene load, the rest of the loading runs from the OnLevelWasLoaded
			// message; a virtual load finishes immediately.
			Application.LoadLevel(sceneName);
		} else {
			OnLevelLoaded();
		}
	}
	
	void OnLevelWasLoaded() {
		if(!virtualLoad){
			OnLevelLoaded();
		}
	}
	
	void OnLevelLoaded(){
		// isLoading tells whether this level asked for the load; a level that gets the message
		// without having asked is marked not loaded. timeScale is set back to 1 so a paused game
		// runs again.
		if(isLoading){
			Time.timeScale = 1;
			
			if(this != current){
				current = this;
			}
			
			Init();
			
			if(onLoaded != null){
				onLoaded(this);
			}
			
			if(playOnLoaded){
				Play();
			}
		} else {
			isLoaded = false;
		}
	}
	
	public virtual void GameOver(){
		// The parameterless form counts as success.
		GameOver(true);
	}
	
	public virtual void GameOver(float wait){
		GameOver(true, wait);
	}
	
	/// <summary>
	/// The delay is picked by outcome: levelSucceededDelay or levelFailedDelay.
	/// </summary>
	public virtual void GameOver(bool succeeded){
		if(succeeded){
			GameOver(succeeded, levelSucceededDelay);
		} else {
			GameOver(succeeded, levelFailedDelay);
		}
	}
	
	public virtual void GameOver(bool succeeded, float wait){
		// isFinishing makes GameOver run once per play: a second call, such as the time limit
		// after lives ran out, returns here until Init clears the flag.
		if(isFinishing){
			return;
		}
		
		isPlaying = false;
		isFinishing = true;
		if(succeeded){
			if(onSucceeded != null){
				onSucceeded(this);
			}
			
			gameOverMessage = levelSucceededMessage;
		} else {
			if(onFailed != null){
				onFailed(this);
			}
			
			gameOverMessage = levelFailedMessage;
		}
		// The score is submitted after the outcome events and before onGameOver, so onGameOver
		// listeners and those after them see the updated history and best.
		SubmitScore();
		
		if(onGameOver != null){
			onGameOver(this);
		}
		
		if(onFinishing != null){
			onFinishing(this);
		}
		
		// The final step sets isFinished and fires onFinished and the OnFinished UnityEvent. It
		// runs now, or after wait through RealInvoke.
		if(wait > 0){
			RealInvoke(wait, ()=>{OnGameOver();});
		} else {
			OnGameOver();
		}
	}
	
	public virtual void OnGameOver(){
		isFinished = true;
		
		if(onFinished != null){
			onFinished(this);
		}
		
		OnFinished.Invoke();
	}
	
	/// <summary>
	/// Adding time lowers timeElapsed, clamped at 0: with 50 seconds elapsed, AddTime(20) leaves
	/// 30. The call is ignored when timeEditable is false.
	/// </summary>
	public void AddTime(float t){
		if(!timeEditable){
			return;
		}
		
		float time = timeElapsed - t;
		
		if(time <= 0){
			time = 0;
		}
		
		timeElapsed = time;
	}
	
	/// <summary>
	/// Removing time raises timeElapsed and can push it past timeLimit; the limit is checked on the
	/// next UpdateTime tick.
	/// </summary>
	public void RemoveTime(float t){
		if(!timeEditable){
			return;
		}
		
		timeElapsed += t;
	}
	
	void UpdateTime(){
		// The tick cancels itself once play stops, because GameOver sets isPlaying to false.
		if(!isPlaying){
			CancelInvoke("UpdateTime");
			return;
		}
		// Each tick adds timeRepeatRate times timeSpeedRate: with a rate of 1 and a speed of 2,
		// elapsed grows by 2 per tick. A negative speed counts down, clamped at 0.
		timeElapsed = timeElapsed + (timeRepeatRate * timeSpeedRate);
		if(timeElapsed <= 0){
			timeElapsed = 0;
		}
		
		if(onTimeChanged != null){
			onTimeChanged(this);
		}
		
		// Reaching a positive limit fires onTimeLimitReached, then calls GameOver(), the succeeded
		// path.
		if(timeElapsed >= timeLimit && timeLimit > 0){
			if(onTimeLimitReached != null){
				onTimeLimitReached(this);
			}
			
			GameOver();
		}
	}
	
	void Update () {
		// lifeTimeElapsed only grows when timeScale is exactly 1, so a pause that sets timeScale
		// to 0 freezes it.
		if(isPlaying && Time.timeScale == 1){
			lifeTimeElapsed += Time.deltaTime;
		}
	}
}
