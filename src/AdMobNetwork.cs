/*
 * AdNetwork subclass that reports its name as ADMOB and holds per-platform banner and interstitial
 * unit IDs set in the inspector.
 */
using GoogleMobileAds.Api;
using UnityEngine;

// google admob
public class AdMobNetwork : AdNetwork {

    private bool isBannerCreated = false;
    private bool hasCachedInterstitial;

    [Header("AdMob Options")]
    public string AppleBannerId = string.Empty;
	public string AppleInterstitialId = string.Empty;
	public string AndroidBannerId = string.Empty;
	public string AndroidInterstitialId = string.Empty;

    public override string Name() {
        return "ADMOB";
    }
}
