// Stand-ins for the Google Mobile Ads and Chartboost SDK plug-ins: the scripts name their
// namespaces but call nothing of theirs.
namespace GoogleMobileAds.Api { }
namespace ChartboostSDK { }
