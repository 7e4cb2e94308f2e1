/*
 * Parallel arrays indexed by song number: display names, and the asset names loaded from the
 * Resources Songs folder.
 */
using UnityEngine;

public class MusicList : MonoBehaviour {
	public string[] songName;
	public string[] song;

}
