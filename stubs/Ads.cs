// Stand-ins for the ad services: Google Mobile Ads (GoogleMobileAds.Api) and the StartApp SDK.
// No ad is fetched or shown: each logs what is asked of it.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("MobileAds initialized: " + appId);
    }

    public class BannerView
    {
        string adUnitId;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) => this.adUnitId = adUnitId;
        // A banner shows once it is loaded.
        public void LoadAd(AdRequest request) => Show();
        public void Show() => Debug.Log("Banner shown: " + adUnitId);
        public void Hide() => Debug.Log("Banner hidden: " + adUnitId);
    }

    public class InterstitialAd
    {
        string adUnitId;
        bool loaded;
        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;
        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;
        public void Show() => Debug.Log("Interstitial shown: " + adUnitId);
    }
}

namespace StartApp
{
    public static class StartAppWrapper
    {
        public static void init() => Debug.Log("StartApp initialized");
        public static void showSplash() => Debug.Log("StartApp splash shown");
    }
}
