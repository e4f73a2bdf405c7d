/*
 * Coordinates interstitial ads across the AdNetwork components found on this object and its
 * children, and decides when a show request actually displays an ad. Start collects and
 * initializes the networks, optionally caches, tries an on-start show, then applies remote config
 * values over the inspector settings. Each show request increments interstitialCounter and must
 * pass the global enable and reachability gates. Unless it is immediate, it must also meet the
 * counter or elapsed-time thresholds plus a minimum gap since the last attempt. Update advances
 * both timers every frame; a successful show resets timeSinceLastInterstitial and the counter,
 * while every request that passes the gates resets the attempt timer.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

public delegate void AdInitialize();

public sealed class AdManager : MonoBehaviour {

	/// <summary>
	/// Backing field for instance, filled lazily on first access of the property.
	/// </summary>
	public static AdManager _instance;

	[Header("Enable")]
	public bool enableAds;

	[Header("Networks")]
	public List<AdNetwork> networks = new List<AdNetwork>();

	public bool cacheInterstitialOnStart;

	/// <summary>
	/// Master switch for interstitials; OnGooglePrefsLoaded can overwrite it from the
	/// ENABLE_INTERSTITIAL key.
	/// </summary>
	public bool enableInterstitials = true;
	[Header("Interstitial")]
	public float interstitialShowDelay = .05f;
	/// <summary>
	/// Requests needed since the last successful show before a non-immediate request may display;
	/// with 5, the counter is reset to 0 on a show, so the fifth later request reaches 5 and
	/// qualifies.
	/// </summary>
	public int interstitialShowFrequency = 5;
	/// <summary>
	/// When a request is ignored and the counter has reached this value, networks are asked to
	/// cache a new ad.
	/// </summary>
	public int interstitialCacheFrequency = 3;
	/// <summary>
	/// Minimum seconds since the previous gated attempt before a non-immediate request may display.
	/// </summary>
	public int interstitialMinTimerFrequency = 5;
	/// <summary>
	/// Seconds since the last show after which a request qualifies regardless of the counter; zero
	/// or less turns this path off.
	/// </summary>
	public int interstitialMaxTimerFrequency = 60;
	/// <summary>
	/// Incremented by every ShowInterstitial(network, immediate) call, including ignored ones, and
	/// reset only by a successful show.
	/// </summary>
	[HideInInspector] public int interstitialCounter;
	[HideInInspector] public float timeSinceLastInterstitial;
	[HideInInspector] public float timeSinceLastInterstitialAttempt;

	/// <summary>
	/// Raised after a network displays an interstitial through this manager.
	/// </summary>
	public UnityEvent OnShowInterstitalSucceeded;
	/// <summary>
	/// Raised whenever a request is blocked by a gate or finds no cached ad.
	/// </summary>
	public UnityEvent OnShowInterstitalIgnored;

	public delegate void OnShowInterstitialNetwork();

	/// <summary>
	/// Static notification raised by OnShowInterstitial after each successful show.
	/// </summary>
	public static event OnShowInterstitialNetwork onShowInterstitial;

	public static AdManager instance {
		get {
			// Unity's overloaded bool check also treats a destroyed component as missing, so the
			// lookup by the scene object name "AdManager" runs again.
			if (!_instance) {
				GameObject container = GameObject.Find("AdManager");
				_instance = container.GetComponent<AdManager>();
			}
			return _instance;
		}
	}

	// Use this for initialization
	void Start () {
		
		// Replaces any inspector-assigned list with the AdNetwork components found on this object
		// and its children.
		networks = GetComponentsInChildren<AdNetwork>().ToList();

		if (timeSinceLastInterstitial <= 0f) {
			timeSinceLastInterstitial = 0f;
		}

		foreach (AdNetwork network in networks) {
			network.Init();
		}

		if (cacheInterstitialOnStart == true) {
			CacheInterstitial();
		}

		// The on-start show runs before remote values are applied, so it uses inspector settings;
		// OnGooglePrefsLoaded then also runs on each RemoteConfig.onLoaded.
		ShowInterstitialOnStart();
		OnGooglePrefsLoaded();
	}

	void OnEnable() {
		RemoteConfig.onLoaded += OnGooglePrefsLoaded;
	}

	void OnDisable() {
		RemoteConfig.onLoaded -= OnGooglePrefsLoaded;
	}

	/// <summary>
	/// Each read passes the current value as the fallback for its key.
	/// </summary>
	public void OnGooglePrefsLoaded() {
		enableInterstitials = RemoteConfig.GetBool("ENABLE_INTERSTITIAL", enableInterstitials);
		interstitialShowDelay = RemoteConfig.GetFloat("INTERSTITIAL_SHOW_DELAY", interstitialShowDelay);
		interstitialShowFrequency = RemoteConfig.GetInt("INTERSTITIAL_SHOW_FREQUENCY", interstitialShowFrequency);
		interstitialCacheFrequency = RemoteConfig.GetInt("INTERSTITIAL_CACHE_FREQUENCY", interstitialCacheFrequency);
		interstitialMinTimerFrequency = RemoteConfig.GetInt("INTERSTITIAL_MIN_TIME_FREQUENCY", interstitialMinTimerFrequency);
		interstitialMaxTimerFrequency = RemoteConfig.GetInt("INTERSTITIAL_MAX_TIME_FREQUENCY", interstitialMaxTimerFrequency);
	}

	/// <summary>
	/// Only the first network flagged showInterstitialOnStart is tried; if it has no cached ad, the
	/// request is ignored and caching starts, and later flagged networks are skipped.
	/// </summary>
	public void ShowInterstitialOnStart() {
		foreach (AdNetwork network in networks) {
			if (network.showInterstitialOnStart == true) {
				ShowInterstitialOnStart(network);
				return;
			}
		}
	}

	public void CacheInterstitial() {
		// No caching at all while enableAds is false; networks already holding an ad or with
		// interstitials disabled are left alone.
		if (enableAds == true) {
			foreach (AdNetwork network in networks) {
				if (network.HasCachedInterstitial() == false && network.enableInterstitials == true) {
					network.CacheInterstitial();
				}
			}
		}
	}

	/// <summary>
	/// True if any network holds an ad, even one whose interstitials are disabled.
	/// </summary>
	public bool HasCachedInterstitial() {
		foreach (AdNetwork network in networks) {
			if (network.HasCachedInterstitial() == true) {
				return true;
			}
		}
		return false;
	}

	public bool IsInternetReachable() {
		// Any reachability other than NotReachable counts as online.
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Bookkeeping after a display: restarts the elapsed-time timer and the request counter, then
	/// notifies static listeners.
	/// </summary>
	public void OnShowInterstitial() {
		timeSinceLastInterstitial = 0f;
		interstitialCounter = 0;

		if (onShowInterstitial != null) {
			onShowInterstitial();
		}
	}

	public List<AdNetwork> GetCachedNetworks() {
		List<AdNetwork> cachedNetworks = new List<AdNetwork>();
		foreach (AdNetwork network in networks) {
			if (network.HasCachedInterstitial() == true) {
				cachedNetworks.Add(network);
			}
		}
		return cachedNetworks;
	}

	/// <summary>
	/// Among cached networks with interstitials enabled, picks the highest priority, breaking ties
	/// by the lower showInterstitialCounter, and keeping the earlier one on a full tie. For
	/// example, A (priority 2, shown 3), B (priority 2, shown 1) and C (priority 1) yield B.
	/// Returns null when none qualify.
	/// </summary>
	public AdNetwork GetNextInterstitialNetwork() {
		AdNetwork foundNetwork = null;
		List<AdNetwork> cachedNetworks = GetCachedNetworks();
		foreach (AdNetwork network in cachedNetworks) {
			if (network.enableInterstitials == true) {
				if (foundNetwork == null) {
					foundNetwork = network;
				} else {
					if (network.priority > foundNetwork.priority) {
						foundNetwork = network;
					} else if (network.priority == foundNetwork.priority) {
						if (network.showInterstitialCounter < foundNetwork.showInterstitialCounter) {
							foundNetwork = network;
						}
					}
				}
			}
		}
		return foundNetwork;
	}

	public void ShowAds() {
		ShowInterstitial();
	}

	public void ShowInterstitial() {
		if (interstitialShowDelay > 0) {
			// Invoked by method name, so _ShowInterstitial must keep that name; the network is
			// chosen when the delay ends, not now.
			Invoke("_ShowInterstitial", interstitialShowDelay);
		} else {
			_ShowInterstitial();
		}
	}

	public void _ShowInterstitial() {
		AdNetwork network = GetNextInterstitialNetwork();
		ShowInterstitial(network, false);
	}

	/// <summary>
	/// Immediate variants skip the counter and timer thresholds but still pass through the global
	/// gates.
	/// </summary>
	public void ShowInterstitialImmediate() {
		AdNetwork network = GetNextInterstitialNetwork();
		ShowInterstitial(network, true);
	}

	public void ShowInterstitialImmediate(AdNetwork network) {
		ShowInterstitial(network, true);
	}

	public void ShowInterstitial(AdNetwork network, bool immediate) {
		// Counting before the gates means blocked requests also move toward
		// interstitialShowFrequency.
		interstitialCounter++;
		if (enableInterstitials == false || IsInternetReachable() == false || enableAds == false) {
			OnShowInterstitalIgnored.Invoke();
			return;
		}
		
		if (immediate == false) {
			_ShowInterstitial(network);
		} else {
			_ShowInterstitialImmediate(network);
		}
		// Reset only after the gates passed, whether or not an ad was actually displayed.
		timeSinceLastInterstitialAttempt = 0f;
	}

	/// <summary>
	/// With show frequency 5, a counter of 5 and an attempt timer of 6 against a minimum of 5, the
	/// ad shows; with an attempt timer of 3 it is ignored, and since 5 is at least the cache
	/// frequency of 3, caching is requested. A timeSinceLastInterstitial of 61 against a maximum of
	/// 60 also qualifies without the counter.
	/// </summary>
	public void _ShowInterstitial(AdNetwork network) {
		bool showInterstitialByInterstitialCounter = interstitialCounter >= interstitialShowFrequency;
		bool cacheByInterstitialCounter = interstitialCounter >= interstitialCacheFrequency;
		bool showInterstitialByTimeFrequency = timeSinceLastInterstitial >= interstitialMaxTimerFrequency && interstitialMaxTimerFrequency > 0;
		bool hasWaitedLongEnough = timeSinceLastInterstitialAttempt >= interstitialMinTimerFrequency;

		if (hasWaitedLongEnough && (showInterstitialByInterstitialCounter || showInterstitialByTimeFrequency)) {
			_ShowInterstitialImmediate(network);
		} else {
			OnShowInterstitalIgnored.Invoke();
			if (cacheByInterstitialCounter == true) {
				CacheInterstitial();
			}
		}
	}

	/// <summary>
	/// Uses the same gates as ShowInterstitial but leaves interstitialCounter and the attempt timer
	/// alone, and calls the network's on-start display.
	/// </summary>
	public void ShowInterstitialOnStart(AdNetwork network) {
		if (enableInterstitials == false || IsInternetReachable() == false || enableAds == false) {
			OnShowInterstitalIgnored.Invoke();
			return;
		}

		if (network != null && network.HasCachedInterstitial() == true) {
			network.ShowInterstitialOnStart();
			network.showInterstitialCounter++;
			OnShowInterstitial();
			OnShowInterstitalSucceeded.Invoke();
		} else {
			OnShowInterstitalIgnored.Invoke();
			CacheInterstitial();
		}
	}

	public void _ShowInterstitialImmediate(AdNetwork network) {
		// Raising the network's own counter lets GetNextInterstitialNetwork rotate between
		// networks of equal priority.
		if (network != null && network.HasCachedInterstitial() == true) {
			network.ShowInterstitial();
			network.showInterstitialCounter++;
			OnShowInterstitial();
			OnShowInterstitalSucceeded.Invoke();
		} else {
			OnShowInterstitalIgnored.Invoke();
			CacheInterstitial();
		}
	}

	/// <summary>
	/// Runs on both pause and resume because pauseStatus is not read; it shows directly through the
	/// network, so counters, timers and events are not touched.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (enableInterstitials == false || IsInternetReachable() == false || enableAds == false) {
			return;
		}
		foreach (AdNetwork network in networks) {
			if (network.showInterstitialOnApplicationPause == true) {
				if (network.HasCachedInterstitial()) {
					network.ShowInterstitial();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same direct show for networks flagged for the Escape key, which Update polls.
	/// </summary>
	void OnEscape() {
		if (enableInterstitials == false || IsInternetReachable() == false || enableAds == false) {
			return;
		}
		foreach (AdNetwork network in networks) {
			if (network.showInterstitialOnEscape == true) {
				if (network.HasCachedInterstitial()) {
					network.ShowInterstitial();
					break;
				}
			}
		}
	}

	void Update () {
		// Scaled frame time, so both timers stop advancing while Time.timeScale is 0.
		timeSinceLastInterstitial += Time.deltaTime;
		timeSinceLastInterstitialAttempt += Time.deltaTime;
		if(Input.GetKeyDown(KeyCode.Escape)) {
			OnEscape();
		}
	}
}
