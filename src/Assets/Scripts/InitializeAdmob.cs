/*
 * Initializes the Google Mobile Ads SDK with the app ID on Start.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class InitializeAdmob : MonoBehaviour {

	// Use this for initialization
	public void Start () {

		string appId = "YOUR_ADMOB_APP_ID";
		MobileAds.Initialize (appId);
	}

}
