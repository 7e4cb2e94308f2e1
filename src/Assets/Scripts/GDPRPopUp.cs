using UnityEngine;

public class GDPRPopUp : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Only the key's presence is checked, so any stored value counts as agreement.
		if(PlayerPrefs.HasKey("GDPR Agree")){
			this.gameObject.SetActive(false);
		}
	}
	public void Agree(){
		PlayerPrefs.SetInt ("GDPR Agree", 1);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
