/*
 * AdNetwork backed by the Prime31 AdMob plugin. Interstitial readiness is a flag set by the
 * plugin's received-ad event and cleared on display, and the banner is created lazily on its first
 * show.
 */
using Prime31;
using UnityEngine;

public class Prime31AdMobNetwork : AdNetwork {

    public string PublisherId = string.Empty;
	public string AppleBannerId = string.Empty;
	public string AppleInterstitialId = string.Empty;
	public string AndroidBannerId = string.Empty;
	public string AndroidInterstitialId = string.Empty;

    private bool isBannerCreated = false;
    private bool hasCachedInterstitial;

    [Header("Banner")]
	public AdMobBanner bannerType = AdMobBanner.SmartBanner;
	public AdMobLocation bannerLocation = AdMobLocation.BottomCenter;

    public override string Name() {
        return "ADMOB";
    }

    /// <summary>
    /// The received-ad handler is attached only while this component is enabled, after the base
    /// class's own setup.
    /// </summary>
    public override void OnEnable() {
        base.OnEnable();
        AdMob.interstitialReceivedAdEvent += OnInterstitialReceivedAdEvent;
    }

    public override void OnDisable() {
        base.OnDisable();
        AdMob.interstitialReceivedAdEvent -= OnInterstitialReceivedAdEvent;
    }

    void OnInterstitialReceivedAdEvent(){
		hasCachedInterstitial = true;
	}

    public override void Init() {
    }

    /// <summary>
    /// Passes both platform IDs; the ready flag is set later by the received-ad event, not here.
    /// </summary>
    public override void CacheInterstitial() {
        AdMob.requestInterstitial(AndroidInterstitialId, AppleInterstitialId);
    }

    public override bool HasCachedInterstitial() {
		return hasCachedInterstitial;
	}

    public override void ShowInterstitial() {
        AdMob.displayInterstitial();
        // Cleared right after display, so HasCachedInterstitial stays false until another ad
        // arrives.
        hasCachedInterstitial = false;        
    }

    public void CreateBanner() {
        isBannerCreated = true;
        AdMob.createBanner(AppleBannerId, AndroidBannerId, bannerType, bannerLocation);
    }

    public void UpdateBanner() {
        if (enableBanner == true) {
            ShowBanner();
        } else {
            HideBanner();
        }
    }

    /// <summary>
    /// The first show creates the banner and later ones unhide it; nothing happens while
    /// enableBanner is false.
    /// </summary>
    public override void ShowBanner() {
        if (enableBanner == true) {
            if (isBannerCreated == false) {
                CreateBanner();
            } else {
                AdMob.hideBanner(false);
            }
        }
    }

    public override void HideBanner() {
        AdMob.hideBanner(true);
    }
}
