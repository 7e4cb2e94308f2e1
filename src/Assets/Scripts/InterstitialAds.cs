/*
 * Loads one interstitial ad on Start and uses a counter kept in PlayerPrefs to show it only on
 * some ShowInter calls. Because the counter is saved, it carries over across scene reloads.
 */
using UnityEngine;
using GoogleMobileAds.Api;
public class InterstitialAds : MonoBehaviour {
	InterstitialAd interstitial;

	// Use this for initialization
	void Start () {
		RequestInterstitial ();
	}
	private void RequestInterstitial(){
		string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		interstitial = new InterstitialAd (adUnitId);


		AdRequest request = new AdRequest.Builder ().Build ();
		interstitial.LoadAd (request);
	}
	public void ShowInter(){
		// Example: the counter goes 0 to 1, then 1 to 2. At 2 the ad shows if it has loaded, and
		// the counter resets to 0. If the ad has not loaded, the counter stays at 2 and the next
		// call tries again.
		int adsShow = PlayerPrefs.GetInt ("AdsShowed", 0);
		if (adsShow >= 2 && interstitial.IsLoaded()) {
			interstitial.Show ();
			PlayerPrefs.SetInt ("AdsShowed", 0);
		} else if (adsShow < 2) {
			adsShow++;
			PlayerPrefs.SetInt ("AdsShowed", adsShow);
		}
	}
}
