/*
 * Gives each RectTransform in the horizontal array endless background motion through DOTween when
 * the scene starts. Each element gets three tweens that loop forever with yoyo playback: a
 * rotation sequence that swings between two opposite 90-degree Z angles, a fade of its Image to
 * half alpha, and a scale to 1.5. Each tween has its own random whole-second duration from 5 to 7.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BackgroundAnimations : MonoBehaviour {
	public RectTransform[] horizontal,vertical;

	// Use this for initialization
	void Start () {
		DOTween.Init();
		Debug.Log ("How many:" + horizontal.Length);
		for (int i = 0; i < horizontal.Length; i++) {
			int direction = -1;
			if (Random.Range (-1, 1) > 0) {
				direction = 1;
			}

			RectTransform rect = horizontal [i];
			Sequence mainSequence = DOTween.Sequence ();

			mainSequence.Append (rect.DORotate (new Vector3 (0, 0, direction * 90), Random.Range (5, 8), RotateMode.Fast));
			mainSequence.Append (rect.DORotate (new Vector3 (0, 0, -direction * 90), Random.Range (5, 8), RotateMode.Fast));
			// A loop count of -1 repeats without end, and Yoyo plays every other pass backward, so
			// the element swings smoothly back and forth.
			mainSequence.SetLoops (-1, LoopType.Yoyo);

			rect.GetComponent<Image> ().DOFade (0.5f, Random.Range(5,8)).SetLoops(-1,LoopType.Yoyo);
			rect.DOScale (1.5f, Random.Range(5,8)).SetLoops(-1,LoopType.Yoyo);
		}
	}
	private void ResetTween(int i){


	}
	// Update is called once per frame
	void Update () {
		
	}
}
