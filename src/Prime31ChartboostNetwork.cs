/*
 * AdNetwork backed by the Prime31 Chartboost plugin: Init passes both platforms' app IDs and
 * signatures, and caching, checking and showing interstitials all go to the plugin with the same
 * location name, so the cached state lives in the plugin.
 */
using Prime31;
using UnityEngine;

public class Prime31ChartboostNetwork : AdNetwork {

    public string AppleAppId = string.Empty;
	public string AppleSignature = string.Empty;

	public string AndroidAppId = string.Empty;
	public string AndroidSignature = string.Empty;

    public override string Name() {
        return "CHARTBOOST";
    }

    public override void Init() {
        Chartboost.init( AndroidAppId, AndroidSignature, AppleAppId, AppleSignature, true );
    }

    public override void CacheMoreApps() {
    }

    public override void HasCachedMoreApps() {
    }

    public override bool ShowMoreApps() {
        return true;
    }

    public override void CacheInterstitial() {
        Chartboost.cacheInterstitial("None");
    }

    public override bool HasCachedInterstitial() {
        return Chartboost.hasCachedInterstitial("None");
    }

    public override void ShowInterstitial() {
        Chartboost.showInterstitial("None");
    }
}
