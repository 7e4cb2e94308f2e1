/*
 * One entry in the song list. MainMenuController sets its title, song index and controller.
 * Pressing it saves the index as currentSong in PlayerPrefs and opens mode selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SongButton : MonoBehaviour {
	int songNumber;
	public Text titleText;
	MainMenuController controller;

	public void SetTitle(string title){
		titleText.text = title;
	}
	public void SetController(MainMenuController controller){
		this.controller = controller;
	}
	public void SetSong(int song){
		songNumber = song;
	}
	public void LoadGameScene(){
		PlayerPrefs.SetInt ("currentSong", songNumber);
        controller.SelectMode();
	}
}
