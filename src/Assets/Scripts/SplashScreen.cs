/*
 * Starts the StartApp wrapper and shows the logo, which fades in over two seconds and then back
 * out. Meanwhile a coroutine waits waitTime seconds, loads the MainMenu scene, and asks the
 * wrapper to show its splash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SplashScreen : MonoBehaviour {

    public Image logo;
    public float waitTime = 2;
    // Use this for initialization
    void Start () {
        StartApp.StartAppWrapper.init();
        DOTween.Init();
        logo.color = new Color(1, 1, 1, 0);
        StartCoroutine(MoveToMainMenu(waitTime));
        logo.DOFade(1, 2).SetLoops(2,LoopType.Yoyo);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    IEnumerator MoveToMainMenu(float time){
        yield return new WaitForSeconds(time);
        SceneManager.LoadScene("MainMenu");

        StartApp.StartAppWrapper.showSplash();
    }
}
