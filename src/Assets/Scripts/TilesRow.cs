/*
 * Represents one row of four tile columns and links tile input to PianoTilesController. The
 * controller fills a row through CreateFirstRow, CreateRow or CreateBombRow, each of which places
 * empty cells in three columns and a black tile in the fourth. The controller then toggles
 * canBeTouched with SetTouchable. Tiles call Completed or Failed on their row, and Completed with
 * a bonus forwards 1 + bonus points to the controller's GetNext. GetLength and IsCompleted feed
 * the controller's positioning and losing checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class TilesRow : MonoBehaviour {
    bool canBeTouched;
    bool completed;

    PianoTilesController controller;
    int blackTile;

    /// <summary>
    /// The row's height in tile cells. Bomb rows never set it, so they stay at 1.
    /// </summary>
    int lengthInTiles = 1;

    public bool bombRow;
    /// <summary>
    /// Returns true only when a bomb row is made touchable, which tells GetNext to skip past it at
    /// once.
    /// </summary>
    public bool SetTouchable(bool enabled){
		canBeTouched = enabled;
        if (bombRow && enabled)
        {
            return true;
        }
        return false;
	}
	public bool IsTouchable(){
		return canBeTouched;
	}
    public bool IsCompleted()
    {
		return completed;
	}
	/// <summary>
	/// Marks the row done without notifying the controller. A long tile uses this while held, so
	/// the row stops counting as missed before it scores on release.
	/// </summary>
	public void Completed(){
        completed = true;

    }
    /// <summary>
    /// A normal tile passes a bonus of 0, so it scores 1 point.
    /// </summary>
    public void Completed(int bonus){
        completed = true;
        controller.GetNext(1 + bonus); 
	}
    public float GetLength()
    {
        return lengthInTiles ;
    }
    public void Failed(){ 
		controller.Failed();
	}
	public void CreateRow(PianoTilesController controller,int blackTilePos,int length){
        blackTile = blackTilePos;
        lengthInTiles = length;
        this.controller = controller;

        for (int i = 0; i < 4; i++){
			// Columns other than the black one get a normal tile marked empty, so tapping them
			// fails.
			if (i != blackTilePos) {
				GameObject s = Instantiate (controller.tile, transform);
				s.transform.name = "tile" + i;
				s.GetComponent<PianoTile> ().SetEmpty (true);
			} else {
                // Longer rows use the multiTile prefab for the black column.
                if (length>1)
                {
                    GameObject tile = Instantiate(controller.multiTile, transform);
                    tile.transform.name = "tile" + i;
                    tile.GetComponentsInChildren<RectTransform>()[0].sizeDelta = new Vector2(0,200);
                }
                else
                {
                    GameObject tile = Instantiate(controller.tile, transform);
                    tile.transform.name = "tile" + i;
                }
			}
		}
	}
    public void CreateBombRow(PianoTilesController controller, int blackTilePos)
    {
        blackTile = blackTilePos;
        this.controller = controller;

        for (int i = 0; i < 4; i++)
        {
            if (i != blackTilePos)
            {
                GameObject s = Instantiate(controller.tile, transform);
                s.transform.name = "tile" + i;
                s.GetComponent<PianoTile>().SetEmpty(true);
            }
            else
            {
                
                GameObject tile = Instantiate(controller.tile, transform);
                tile.transform.name = "tile" + i;
                // A bomb is placed with a 30% chance unless the previous bomb-eligible row got
                // one. Any row without a bomb clears the flag. A bomb row starts completed, so it
                // never triggers the losing check.
                if (!controller.addedBomb && Random.Range(0f, 1f) < 0.3f)
                {
                    controller.addedBomb = true;
                    bombRow = true;
                    completed = true;
                    tile.GetComponent<PianoTile>().SetBomb();
                }
                else { 
                    controller.addedBomb = false;
                }
            }
        }
    }
    /// <summary>
    /// Multi-tile rows hand off to their MultiPianoTile. Otherwise the black tile is picked by
    /// column index, since the four PianoTile children are created in column order.
    /// </summary>
    public void PlayFailedAnimation()
    {
        if (lengthInTiles > 1)
        {
            GetComponentInChildren<MultiPianoTile>().PlayFailedAnimation();
        }
        else
        {
            GetComponentsInChildren<PianoTile>()[blackTile].PlayFailedAnimation();
        }
    }
	/// <summary>
	/// Puts single-cell tiles in all four columns whatever the length, and places the start text in
	/// the black one. The length only sets lengthInTiles.
	/// </summary>
	public void CreateFirstRow(PianoTilesController controller,int blackTilePos,int length){
        lengthInTiles = length;
        this.controller = controller;
        for (int i = 0; i < 4; i++){
			
			GameObject s = Instantiate (controller.tile, transform);
			s.transform.name = "tile" + i;
			if (i != blackTilePos) {
				s.GetComponent<PianoTile> ().SetEmpty (true);
			} else {
				Instantiate (controller.startText, s.transform);
            }
		
		}
	}
}
