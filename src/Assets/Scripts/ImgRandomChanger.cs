using UnityEngine;
using UnityEngine.UI;
public class ImgRandomChanger : MonoBehaviour {
	public Sprite[] collection;
	protected Image img;
	// Use this for initialization
	void Start () {
		img = GetComponent<Image> ();
		// The max is exclusive, so every index is valid; an empty collection throws here.
		img.sprite = collection[Random.Range(0,collection.Length)];
	}

	// Update is called once per frame
	void Update () {
		
	}
}
