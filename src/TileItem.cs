/*
 * Holds one tile's highlight object, id and sprite, with no behaviour of its own.
 */
using UnityEngine;

public class TileItem : MonoBehaviour {
	public GameObject higlight;
	public int id;
	public UISprite sprite;
}
