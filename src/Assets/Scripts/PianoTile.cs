/*
 * Handles a single-cell tile in a TilesRow. Tapping the black tile on the touchable row completes
 * the row with no bonus, which advances the controller, and plays the completion animation and a
 * sparkle. Tapping an empty or bomb cell plays the fail animation and ends the game through the
 * row.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PianoTile : MonoBehaviour, IPointerDownHandler
{
    bool emptyTile;
    TilesRow row;
    Animation anim;
    public GameObject sparkle;

    bool isBomb;

    public Image imgInsideTile, bombImg;
    // Use this for initialization
    void Start()
    {
        row = transform.parent.GetComponent<TilesRow>();
        anim = GetComponent<Animation>();
    }
    public void SetEmpty(bool empty)
    {
        emptyTile = empty;
        if (empty)
        {
            GetComponent<Image>().color = new Color(0, 0, 0, 0);
            imgInsideTile.enabled = false;
        }
    }
    public void SetBomb()
    {
        isBomb = true;
        imgInsideTile.enabled = false;
        bombImg.enabled = true;
    }
    public void PlayFailedAnimation()
    {
        anim.Play("Fail");
    }
    public void OnPointerDown(PointerEventData eventData)
    {

        if (!emptyTile && !isBomb)
        {
            // A tap on a black tile whose row is not yet touchable is ignored.
            if (row.IsTouchable())
            {
                row.Completed(0);
                anim.Play("Complete");
                Instantiate(sparkle, transform);
            }
        }
        else if (Time.deltaTime != 0) // prevents to accidentally press tiles in the win screen 
        {
            anim.Play("Fail");
            row.Failed();
        }


    }

}
