/*
 * Runs the game. It builds a ring of six TilesRow objects from the selected song's loop, scrolls
 * them downward, and replaces each row once it drops below the screen. Each loop value encodes a
 * row: the value mod 10 is the black tile's column, and value / 10 + 1 is the row's length in
 * tiles. Rows call GetNext to score and hand touchability to the next row, and call Failed to end
 * the game. Update also ends the run when time runs out or when an uncompleted bottom row reaches
 * the losing line. Game over waits one second, then offers an interstitial and opens the
 * UIController's game-over screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PianoTilesController : MonoBehaviour {
	public bool testMode;
	[Header("Tile Prefabs")]
	public GameObject tile;
	public GameObject row;
	public GameObject startText;
    public GameObject multiTile;

    [Header("UI Variables")]
    public UIController uiController;
    public GameObject input;

    [Header("Ads")]
    public InterstitialAds interAds;

    Song song;

    /// <summary>
    /// The height of one tile cell. Row positions are measured in multiples of half of it.
    /// </summary>
    float tileHeight = 150f;
    
	int score;

	/// <summary>
	/// A circular buffer of live rows. currentFirstRow is the lowest row, currentLastRow is the
	/// highest, and currentTouchableRow is the one accepting taps.
	/// </summary>
	TilesRow[] rows = new TilesRow[6];

	int[] loop ;
    /// <summary>
    /// speeds[0] is the starting scroll speed, speeds[1] is the increase after each full pass
    /// through the loop, and speeds[2] is both the cap and the speed for time trial.
    /// </summary>
    float[] speeds;
    float currentSpeed;

    int currentTouchableRow, currentFirstRow, currentLastRow;
    float invisiblePosition,losingPosition;

    /// <summary>
    /// The index in loop of the most recently built row. It starts at -1 so the six initial rows
    /// take indices 0 to 5, which means loop needs at least six entries.
    /// </summary>
    int posInLoop=-1;

    bool running;

    int currentSong;
    bool bombMode;
    /// <summary>
    /// Shared with TilesRow.CreateBombRow so that a bomb row is never followed by another bomb in
    /// the next single-tile row.
    /// </summary>
    public bool addedBomb;

    bool trialMode;
    /// <summary>
    /// Seconds left in time trial. UIController.UpdateTimeBar divides by the same 30.
    /// </summary>
    float timeTrial = 30;
    int mode;

    float songLength;
    // Use this for initialization
    void Start () {
        if (testMode)
        {
            song = GameObject.FindGameObjectWithTag("Song").GetComponent<Song>();
        }
        else
        {
            // Mode 1 turns on time trial and mode 2 turns on bomb rows; any other value uses
            // neither.
            mode = PlayerPrefs.GetInt("mode", 0);
            if (mode == 1)
            {
                trialMode = true;
            }
            if (mode == 2)
            {
                bombMode = true;

            }
            MusicList m = (MusicList)Resources.Load("ListOfMusic", typeof(MusicList));
            currentSong = PlayerPrefs.GetInt("currentSong", 0);
            song = Instantiate(Resources.Load("Songs/"+m.song[currentSong], typeof(Song)) as Song);
            
            uiController.SetSongTitle(m.songName[currentSong]);
            // Best scores are keyed by song and mode. Example: song 3 in mode 1 reads song3m1.
            uiController.SetBestScore(PlayerPrefs.GetInt("song" + currentSong+"m"+mode, 0));

        }
        songLength = song.GetClip().length;

        loop = song.GetLoop();
        speeds = song.GetSpeeds();

        



        for (int i = 0; i < rows.Length; i++)
        {
            GameObject newRow  = Instantiate(row, transform);
            newRow.transform.name = "row" + i;
            // Row i sits in slot i + 1, so the initial rows start at y = -75, 75, 225 and so on,
            // one tile apart.
            newRow.transform.GetComponent<RectTransform>().localPosition = CalculateRowPosition(i+1);
            if (i==0){
                // Example: a loop value of 12 gives black column 12 % 10 = 2 and length 12 / 10 +
                // 1 = 2 tiles.
                newRow.GetComponent<TilesRow>().CreateFirstRow(this, loop[i] % 10, (loop[i]/10)+1);

            }else{
                newRow.GetComponent<TilesRow>().CreateRow(this, loop[i] % 10, (loop[i]/10)+1);

            }
            rows[i] = newRow.GetComponent<TilesRow>();
            posInLoop++;
        }

		// The bottom row starts touchable, so the first tap goes to the start row and its GetNext
		// call starts the song.
		rows [currentTouchableRow].GetComponent<TilesRow> ().SetTouchable (true);
        //upper screen
        invisiblePosition = (-4 * (tileHeight / 2));
        //lower screen
        losingPosition = (-5 * (tileHeight / 2));

        // The last slot holds the highest row, which new rows are stacked on.
        currentLastRow = rows.Length - 1;
        currentSpeed = speeds[0];

        if (trialMode)
        {
            // Time trial starts at the capped speed, so the speed-up after each loop pass has no
            // effect.
            currentSpeed = speeds[2];
            uiController.EnableTimeBar();
        }
    }

	/// <summary>
	/// Called by a row when it is completed, with the points to add. The first call starts the
	/// song, sets timeScale to 1 and hides the bottom panel. It then moves touchability to the next
	/// row in the ring, wrapping after index 5. If that row is a bomb row, SetTouchable returns
	/// true and GetNext calls itself with 0 points, which skips the bomb row.
	/// </summary>
	public void GetNext(int addScore){
		if (!running) {
			song.PlaySong ();
            Time.timeScale = 1;
            uiController.HideBottomPanel();
			running = true;
		}
        // Skipped bomb rows pass 0, so they add no score and do not refresh the display.
        if (addScore > 0)
        {
            score += addScore;
            uiController.SetScore(score);
        }
		rows [currentTouchableRow].GetComponent<TilesRow> ().SetTouchable (false);
		currentTouchableRow++;
		if (currentTouchableRow > rows.Length - 1) {
			currentTouchableRow = 0;
		}
		if (rows [currentTouchableRow].GetComponent<TilesRow> ().SetTouchable (true)) {
			GetNext(0);
		}
	}
	// Update is called once per frame
	void Update () {
		if (running) {
            songLength -= Time.deltaTime;
            if (trialMode)
            {
                timeTrial -= Time.deltaTime;
                uiController.UpdateTimeBar(timeTrial);
                if (timeTrial <=0)
                {
                    Failed();
                }
            }
            else{         
                if (songLength <= 0)
                {
                    Failed();
                }
            }
            // Rows move down by currentSpeed units per second of scaled time.
            for (int i = 0; i < rows.Length; i++) {
				rows [i].transform.Translate (0, -currentSpeed * Time.deltaTime, 0);
			}
		}
		// Losing check: the bottom row is uncompleted and its y has fallen to the losing line
		// (-375) plus half its height. Example: a one-tile row triggers at y <= -375 + 75 = -300.
		if (running && rows[currentFirstRow].GetComponent<RectTransform>().localPosition.y <= losingPosition + rows[currentFirstRow].GetLength()*tileHeight/2 && !rows[currentFirstRow].IsCompleted()){
            running = false;
            song.StopSong();
            // MoveUp brings the rows back so the missed row is visible, then shows game over.
            StartCoroutine(MoveUp());
		}
		// The bottom row is replaced once y <= -300 minus half its height. Example: a one-tile row
		// is replaced at y -375.
		if (rows[currentFirstRow].GetComponent<RectTransform>().localPosition.y <= invisiblePosition - rows[currentFirstRow].GetLength() * tileHeight/2){
			Destroy (rows [currentFirstRow].gameObject);
			posInLoop++;

            // After the loop's last entry it starts again from the beginning, and the speed rises
            // by speeds[1] up to speeds[2].
            if (posInLoop > loop.Length - 1)
            {
                posInLoop = 0;
                currentSpeed = Mathf.Min(currentSpeed + speeds[1], speeds[2]);
            }
			int length = (loop[posInLoop] / 10) + 1;

			GameObject newRow  = Instantiate(row, transform);
            newRow.transform.name = "row" + posInLoop;
            newRow.GetComponent<RectTransform>().sizeDelta = new Vector2(0, tileHeight * length);

            // Stacks the new row on the current top row, with a centre distance of half the sum of
            // both heights. Example: a top row at 600 with length 1 and a new two-tile row give
            // 600 + 3 * 75 = 825.
            newRow.transform.GetComponent<RectTransform>().localPosition = new Vector3(0,rows[currentLastRow].transform.localPosition.y + ((length + rows[currentLastRow].GetLength())*tileHeight/2),0);
            // Only single-tile rows can hold bombs. Their code is below 10, so the raw value
            // passed equals the column.
            if (bombMode && length==1)
            {
                newRow.GetComponent<TilesRow>().CreateBombRow(this, loop[posInLoop]);
            }
            else
            {
                newRow.GetComponent<TilesRow>().CreateRow(this, loop[posInLoop] % 10, length);
            }
			// The new row takes the freed slot and becomes the top row, and the next slot becomes
			// the bottom row.
			currentLastRow = currentFirstRow;
			rows[currentLastRow] = newRow.GetComponent<TilesRow>();
            currentFirstRow++;
            
            if (currentFirstRow>  rows.Length - 1)
            {
                currentFirstRow = 0;
            }
		}
	}

    /// <summary>
    /// Ends the run at once: it disables input, stops the music and schedules game over. It is
    /// called for a wrong tap and when song or trial time runs out.
    /// </summary>
    public void Failed()
    {
        input.SetActive(false);
        running = false;
        song.StopSong();

        StartCoroutine(ShowGameOver());
    }
    /// <summary>
    /// Scrolls all rows up at 6 units per second until the missed row reaches slot 0, adjusted for
    /// its length. It then shifts every row back by the overshoot so the row rests exactly there.
    /// Example: a one-tile row ends at -225. Finally it plays the row's fail animation and shows
    /// game over.
    /// </summary>
    IEnumerator MoveUp(){
        input.SetActive(false);
        float positionY = CalculateRowPosition(0).y + ((rows[currentFirstRow].GetLength() - 1) * tileHeight / 2);
        while (rows[currentFirstRow].GetComponent<RectTransform>().localPosition.y < positionY)
        {
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i].transform.Translate(0, 6 * Time.deltaTime, 0);
            }
            yield return null;
        }
        rows[currentFirstRow].PlayFailedAnimation();
        float difference = rows[currentFirstRow].GetComponent<RectTransform>().localPosition.y - positionY;
        for (int i =0; i < rows.Length;i++)
        {
            rows[i].GetComponent<RectTransform>().localPosition -= new Vector3(0,difference,0);
        }
        StartCoroutine(ShowGameOver());

    }
    /// <summary>
    /// Slot n maps to y = (2n - 3) * 75, so slot 0 is -225, slot 1 is -75 and slot 2 is 75.
    /// </summary>
    public Vector2 CalculateRowPosition(int posY)
    {
        return new Vector2(0, (-3 + (posY * 2)) * tileHeight / 2);
    }
    /// <summary>
    /// Waits one second of scaled time before the interstitial check and the game-over screen.
    /// </summary>
    IEnumerator ShowGameOver()
    {
        yield return new WaitForSeconds(1);
        interAds.ShowInter();
        uiController.ShowGameOver(score,currentSong,mode);
    }

}
