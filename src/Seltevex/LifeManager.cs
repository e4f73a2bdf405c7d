/*
 * Refills lives over real time and keeps all of its state in PlayerPrefs: the lives count, the
 * maximum, the moment the next life is due and the moment unlimited lives end. The last two are
 * stored as seconds since a fixed UTC epoch. A coroutine calls TimerUpdated once per real second,
 * and UpdateLives grants the lives owed once the due moment has passed. SetLives clamps every
 * change and restarts the countdown whenever lives are full or the countdown has run out. Each
 * persisted setter saves at once and invokes onUpdated.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

namespace Seltevex {
	public class LifeManager : MonoBehaviour {

		public bool isFull {
			get { 
				return (currentLives == maxLives || isUnlimitedLivesEnabled); 
			}
		}
		public int defaultMaxLives = 5;

		public int maxLives {
			get {
				return PlayerPrefs.GetInt ("LifeManager.maxLives", defaultMaxLives);
			} set {
				PlayerPrefs.SetInt ("LifeManager.maxLives", value);
				PlayerPrefs.Save();
				
				onUpdated.Invoke();
			}
		}
		
		public int currentLives {
			get {
				return PlayerPrefs.GetInt ("LifeManager.currentLives", defaultMaxLives);
			} set {
				PlayerPrefs.SetInt ("LifeManager.currentLives", value);
				PlayerPrefs.Save();
				
				onUpdated.Invoke();
			}
		}

		public bool isUnlimitedLivesEnabled {
			get {
				return UnlimitedSecondsRemaining() > 0;
			}
		}

		//Every 300 seconds (5mins), refill
		public int refillTime = 300;
		public int unlimitedTime = 3600;

		/// <summary>
		/// Stored as a string because PlayerPrefs holds no doubles. An unset value reads as 0,
		/// which is already in the past.
		/// </summary>
		private double lifeTimestamp {
			get {
				return double.Parse (PlayerPrefs.GetString ("LifeManager.lifeTimestamp", "0"));
			} set {
				PlayerPrefs.SetString ("LifeManager.lifeTimestamp", value.ToString ());
				PlayerPrefs.Save(); 
				
				onUpdated.Invoke();
			}
		}
		
		private double unlimitedTimestamp {
			get {
				return double.Parse (PlayerPrefs.GetString ("LifeManager.unlimitedTimestamp", "0"));
			} set {
				PlayerPrefs.SetString ("LifeManager.unlimitedTimestamp", value.ToString ());
				PlayerPrefs.Save();
				
				onUpdated.Invoke();
			}
		}

		public UnityEngine.Events.UnityEvent onUpdated;

		void Awake () {
			StartTimer ();
		}

		public void Reset () {
			maxLives = defaultMaxLives;
			currentLives = defaultMaxLives;
			lifeTimestamp = 0;
			unlimitedTimestamp = 0;
		}


		public void Refill () {
			// SetLives clamps the result, so the difference fills up to maxLives.
			int filledLives = maxLives - currentLives;
			AddLives (filledLives);
		}

		public double SecondsRemaining() {
			// Negative once the due moment has passed; its size is then how long the refill is
			// overdue.
			return lifeTimestamp - CurrentTimeToSeconds ();
		}

		public string CurrentLivesText () {
			if (isUnlimitedLivesEnabled) {
				return "∞";
			} else {
				return currentLives.ToString ();
			}
		}

		public string TimeRemainingText () {
			string timeRemainingText = string.Empty;
			
			if (isUnlimitedLivesEnabled) {
				timeRemainingText = SecondsToText (UnlimitedSecondsRemaining());
			} else {
				if (isFull) {
					timeRemainingText = "Full";
				} else {
					timeRemainingText = SecondsToText (SecondsRemaining ());
				}
			}
			
			return timeRemainingText;
		}

		public string SecondsToText (double seconds) {
			// Under an hour the text is m:ss, so 125 seconds gives 2:05. From an hour up it is
			// whole hours rounded up, so 3700 seconds gives 2 hrs.
			float minutes = Mathf.Floor (((float) seconds) / 60);
			float addedSeconds = Mathf.Floor (((float) seconds) % 60);
			
			float hours = Mathf.CeilToInt (((float) seconds) / 3600f);
			
			if (seconds < 3600) {
				return string.Format ("{0:0}:{1:00}", minutes, addedSeconds);
			} else {
				if (hours == 1) {
					return hours.ToString () + " hr";
				} else {
					return hours.ToString () + " hrs";
				}
			}
		}

		public void IncreaseMaxLives () {
			int m = maxLives + 1;
			SetMaxLives (m);
		}

		public void DecreaseMaxLives () {
			int m = maxLives - 1;
			SetMaxLives (m);
		}

		public void SetMaxLives (int lives) {
			// The maximum is never set below one life, and current lives are trimmed to the new
			// maximum.
			if (lives < 1) {
				lives = 1;
			}
			
			maxLives = lives;
			
			if (currentLives > maxLives) {
				SetLives (maxLives);
			}
		}

		public void AddLife () {
			AddLives (1);
		}

		public void AddLives (int lives) {
			int l = currentLives + lives;
			SetLives (l);
		}

		public void RemoveLife () {
			RemoveLives (1);
		}

		public void RemoveLives (int lives) {
			int l = currentLives - lives;
			SetLives (l);
		}

		public void SetLives (int lives) {
			if (lives <= 0) {
				lives = 0;
			}

			if (lives > maxLives) {
				lives = maxLives;
			}

			currentLives = lives;

			// The countdown restarts from now when lives are full or the countdown has expired;
			// otherwise a running countdown keeps its due moment.
			if (isFull || isTimeRemainingZero) {
				ResetLifeTimestamp ();
			}
		}

		public bool isTimeRemainingZero {
			get {
				double t = SecondsRemaining ();
				return (t <= 0);
			}
		}

		public void TimerUpdated () {
			UpdateLives ();
			onUpdated.Invoke ();
		}

		public void StartTimer () {
			StartCoroutine (_StartTimer());
		}

		IEnumerator _StartTimer () {
			while (true) {
				TimerUpdated ();
				// Waits in real time, so the tick keeps its one-second pace whatever
				// Time.timeScale is.
				yield return StartCoroutine (WaitForRealSeconds (1f));
			}
		}
		
		public IEnumerator WaitForRealSeconds(float time) {
			float start = Time.realtimeSinceStartup;
			
			while (Time.realtimeSinceStartup < start+time) {
				yield return null;
			}
		}

		public void UpdateLives () {
			if (!isFull && isTimeRemainingZero) {
				double remainingSeconds = SecondsRemaining ();
				// One life is owed for the expired period, plus one per further whole refillTime
				// overdue: with refillTime 300 and 650 seconds overdue, 650 / 300 gives 2, plus 1
				// is 3 lives. SetLives then restarts the countdown from now, dropping the leftover
				// 50 seconds.
				int timeBasedLives = (int) Mathf.Abs ((float) remainingSeconds) / refillTime + 1;

				AddLives (timeBasedLives);
			}
		}

		public void ResetLifeTimestamp () {
			lifeTimestamp = CurrentTimeToSeconds () + refillTime;
		}

		public double CurrentTimeToSeconds() {
			System.DateTime d = new System.DateTime(2001, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			System.DateTime currentTime = System.DateTime.UtcNow;
			return (currentTime - d).TotalSeconds;
		}
		
		
		double UnlimitedSecondsRemaining () {
			return unlimitedTimestamp - CurrentTimeToSeconds();
		}

		public void EnableUnlimitedLives () {
			SetUnlimitedLivesEnabled (true);
		}

		public void DisableUnlimtedLives () {
			SetUnlimitedLivesEnabled (false);
		}

		public void SetUnlimitedLivesEnabled (bool enable) {
			// Lives are refilled first in both cases. Disabling stores 0, a moment already past,
			// so unlimited lives read as off.
			Refill ();

			if (enable) {
				// With the default unlimitedTime of 3600, unlimited lives last one hour from now.
				unlimitedTimestamp = CurrentTimeToSeconds () + unlimitedTime;
			} else {
				unlimitedTimestamp = 0;
			}
		}
	}
}
