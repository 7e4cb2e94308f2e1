/*
 * Creates and loads a standard banner anchored to the bottom of the screen through the Google
 * Mobile Ads API when the component starts. Other scripts then call Show and Hide, which need
 * Start to have run first.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class BannerAds : MonoBehaviour {
	BannerView bannerView;

	public void Start () {
		RequestBanner ();

	}
	private void RequestBanner(){
		string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
		bannerView = new BannerView (adUnitId, AdSize.Banner, AdPosition.Bottom);
		AdRequest request = new AdRequest.Builder ().Build ();
		bannerView.LoadAd (request);

	}
	public void Show(){
		bannerView.Show ();
	}
	public void Hide(){ 
		bannerView.Hide ();
	}
}
