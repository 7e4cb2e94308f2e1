/*
 * Builds the song-selection menu, then switches to a mode-selection panel before the game loads.
 * On start it loads the MusicList asset from Resources and creates one SongButton per song name
 * under the scroll view. It wires each button to this controller and shows the saved total score.
 * Pressing a song calls SelectMode. A mode button then saves the mode in PlayerPrefs and loads
 * GameScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour {
    public GameObject button;
	public GameObject scrollView;
    public Text totalScoreText;
    MusicList listOfMusic;

    BannerAds ads;

    public GameObject selectSong, selectMode;

    bool modeSelectionOn;
	// Use this for initialization
	void Start () {
		ads = GetComponent<BannerAds> ();
		listOfMusic = (MusicList)Resources.Load ("ListOfMusic", typeof(MusicList));
		for (int i = 0; i < listOfMusic.songName.Length; i++) {
			SongButton b = Instantiate (button, scrollView.transform).GetComponent<SongButton> ();
			b.SetTitle (listOfMusic.songName[i]);
			// The button index is the song number later saved as currentSong, and it also selects
			// the matching asset name in MusicList.song.
			b.SetSong (i);
			b.SetController (this);
		}
        totalScoreText.text = PlayerPrefs.GetInt("totalScore",0).ToString();
    }
    public void SelectMode()
    {
        modeSelectionOn = true;
        selectSong.SetActive(false);
        selectMode.SetActive(true);
    }
	// Update is called once per frame
	void Update () {
        // Escape, which is the Android back button, returns from mode selection to the song list.
        // From the song list it quits the app.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (modeSelectionOn)
            {
                modeSelectionOn = false;
                selectSong.SetActive(true);
                selectMode.SetActive(false);
            }
            else
            {
                Application.Quit();  
            }
        }
	}
	void OnDestroy(){
		// The banner comes from a BannerAds on this GameObject. It is hidden when the menu is
		// destroyed, for example on loading GameScene.
		ads.Hide ();
	}
    public void ModeButtonPressed(int i)
    {
        PlayerPrefs.SetInt("mode", i);
        SceneManager.LoadScene("GameScene");
    }
}
