/*
 * Base class for ad providers. Subclasses override Name and the show and cache hooks, while the
 * base keeps the banner and interstitial settings in sync with remote config. On enable, and on
 * every RemoteConfig.onLoaded, it reads priority and the enable flags under keys that start with
 * Name(). The current inspector values serve as defaults, and banner visibility is then reapplied.
 */
using UnityEngine;

public abstract class AdNetwork : MonoBehaviour
{
	[Header("Base Options")]
	public bool enableBanner = false;
	public bool enableInterstitials = true;
	public bool showInterstitialOnStart = false;
	public bool showInterstitialOnEscape = false;
	public bool showInterstitialOnApplicationPause = false;
	[HideInInspector] public int showInterstitialCounter = 0;
	public int priority = 1;

	protected AdNetwork() {}

	void Start()
	{
		UpdateBanner();
	}

	public virtual void OnEnable()
	{	
		UpdateFromRemoteConfig();
		RemoteConfig.onLoaded += UpdateFromRemoteConfig;
	}

	public virtual void OnDisable()
	{
		RemoteConfig.onLoaded -= UpdateFromRemoteConfig;
	}

	public virtual void UpdateFromRemoteConfig() 
	{
		// Keys are built from Name(): a subclass returning Foo reads Foo_PRIORITY, and the base
		// Name() gives None_PRIORITY.
		priority = RemoteConfig.GetInt(this.Name() + "_PRIORITY", priority);
		enableBanner = RemoteConfig.GetBool(this.Name() + "_ENABLE_BANNER", enableBanner);
		enableInterstitials = RemoteConfig.GetBool(this.Name() + "_ENABLE_INTERSTITIAL", enableInterstitials);
		UpdateBanner();
	}

	// Returns the current AdHandler name
	public virtual string Name() { return "None";}
	public virtual void Init() { print("Init Ad Handler: " + Name()); }
	public virtual void CacheInterstitial() {}
	public virtual void CacheMoreApps() {}
	public virtual void HasCachedMoreApps() {}	
	public virtual bool ShowMoreApps() { return false; }
	public virtual bool HasCachedInterstitial() { return false; }
	public virtual void ShowInterstitial() {}
	public virtual void ShowInterstitialOnStart() { ShowInterstitial(); }
	// Banner
	public virtual void UpdateBanner() 
	{ 
		// Runs from Start and after every remote config update, so banner visibility always
		// follows the latest enableBanner.
		if(enableBanner) ShowBanner(); 
		else HideBanner();
	} 
	public virtual void ShowBanner() {}
	public virtual void HideBanner() { } // Removes the ad banner
}
