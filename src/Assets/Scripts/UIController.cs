/*
 * Drives the game screen UI: the score, song title, best score, time trial bar, bottom panel, and
 * game-over screen with its replay, home and share buttons. It also controls the banner ad found
 * on the same GameObject in Awake. PianoTilesController calls it during play. ShowGameOver saves a
 * new best per song and mode and adjusts totalScore by the amount the best improved.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour {

    public RectTransform bottomPanel;
    public Text scoreText,songTitle,bestScore;
    public GameObject input;


    public GameObject gameOverScreen;
    public Text gameOverScore, gameOverBestScore;

    public GameObject timeBar;
    public Image bar;
    BannerAds ads;
	public void ShowGameOver (int score,int level,int mode) {
        ads.Show();
        if (PlayerPrefs.GetInt("song" + level + "m" + mode , 0) < score)
        {
            // Example: a totalScore of 50, an old best of 10 and a new score of 25 give 50 - 10 +
            // 25 = 65.
            PlayerPrefs.SetInt("totalScore", PlayerPrefs.GetInt("totalScore",0) - PlayerPrefs.GetInt("song" + level + "m" + mode, 0) + score);
            PlayerPrefs.SetInt("song" + level + "m" + mode, score);
        }
        gameOverScore.text = score.ToString();
        // Appends to the label's existing text rather than replacing it, as SetSongTitle and
        // SetBestScore also do.
        gameOverBestScore.text += PlayerPrefs.GetInt("song" + level + "m" + mode, 0);

        input.SetActive(true);
        gameOverScreen.SetActive(true);
        timeBar.SetActive(false);

    }
    /// <summary>
    /// Awake runs before Start on objects present at scene load, so the banner reference and score
    /// label are ready before the controller's Start calls in.
    /// </summary>
    private void Awake()
    {
        ads = GetComponent<BannerAds>();
        scoreText.text = "0";

    }
    public void EnableTimeBar()
    {
        timeBar.SetActive(true);
    }
    public void UpdateTimeBar(float time)
    {
        // The fraction of the 30-second trial left. Example: 15 seconds left gives 0.5.
        bar.fillAmount = time / 30;
    }
    public void SetSongTitle(string title)
    {
        songTitle.text += title;
    }
    public void SetBestScore(int score)
    {
        bestScore.text += score;
    }
    // Update is called once per frame
    void Update () {
		
	}
    public void SetScore(int score)
    {
            scoreText.text = string.Empty + score;
            scoreText.GetComponent<Animation>().Play("ScoreUpdate");
    }
    public void HideBottomPanel()
    {
        bottomPanel.gameObject.SetActive(false);
        ads.Hide();
    }
    public void OnReplayBtn(){

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        ads.Hide();
    }
    public void OnHomeBtn(){

        SceneManager.LoadScene("MainMenu");
        ads.Hide();
    }
    /// <summary>
    /// Builds a plain-text Android ACTION_SEND intent carrying the total score and starts it from
    /// the current Unity activity. It uses Android Java classes, so it only works in Android
    /// builds.
    /// </summary>
    public void OnShareBtn(){

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Piano Tiles");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "My total score is " +PlayerPrefs.GetInt("totalScore",0) + "!Can you beat it?");
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);

    }
}
