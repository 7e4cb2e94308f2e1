/*
 * Handles a long tile that the player must hold while its row scrolls down. Pressing it on the
 * touchable row marks the row completed without scoring and records the row's position. From then
 * on, Update stretches the effect rectangle by the distance the row has moved, up to the tile's
 * own height. On release, that height becomes bonus tiles passed to TilesRow.Completed, which
 * scores and advances the controller. The release also plays the completion animations and a
 * sparkle at the point reached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MultiPianoTile : MonoBehaviour,IPointerUpHandler,IPointerDownHandler {
    const float TILE_HEIGHT = 150;

    bool emptyTile;
    TilesRow row;
    Animation anim,effectAnim;

    public RectTransform effect;
    public GameObject sparkle;

    public bool touched;

    Vector2 startPos;
    public Image ring;
    // Use this for initialization
    void Start () {
        row = transform.parent.GetComponent<TilesRow>();
        anim = GetComponent<Animation>();
        effectAnim = effect.GetComponent<Animation>();
    }
    public void SetEmpty(bool empty){
        emptyTile = empty;
        if (empty)
        {
            GetComponent<Image>().color = new Color(0, 0, 0, 0);
           
        }
    }
	// Update is called once per frame
	void Update () {
        if (touched)
        {
            // The height starts at one tile and grows as the row descends. Example: a start y of
            // 300 and a current y of 100 give 150 + 200 = 350, capped at this tile's rect height.
            effect.sizeDelta = new Vector2(0, Mathf.Min(GetComponent<RectTransform>().rect.height, TILE_HEIGHT + startPos.y - row.GetComponent<RectTransform>().localPosition.y));
        }
    }
    public void PlayFailedAnimation(){
        anim.Play("Fail");
    }
    public void OnPointerDown(PointerEventData eventData)
    {

        if (row.IsTouchable())
        {
            touched = true;
            startPos = row.GetComponent<RectTransform>().localPosition;
            
            
            // Marking the row completed stops the controller's losing check from ending the game
            // while the tile is held. Scoring waits until release.
            row.Completed();
        }
    }
     public void OnPointerUp(PointerEventData eventData)
     {
        if (touched)
        {

            touched = false;
            Debug.Log("Pressed Multi:" + transform.name);
            //+1 for the first tile
            row.Completed(Mathf.FloorToInt(effect.rect.height / TILE_HEIGHT) - 1);
            ring.enabled = false;

            anim.Play("Complete");
            effectAnim.Play("Complete");
            GameObject spark = Instantiate(sparkle, transform);
            // Moves the sparkle up by the distance the row has descended since the press, minus
            // 75.
            spark.transform.localPosition += new Vector3(0, startPos.y - row.GetComponent<RectTransform>().localPosition.y - 75, 0);
    }

     }


}
