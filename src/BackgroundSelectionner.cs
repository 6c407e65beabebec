/*
 * Holds inspector links from a season to its background object and highlight.
 */
using UnityEngine;

public class BackgroundSelectionner : MonoBehaviour {

	public GameObject background;
	public GlobalVariables.Season season;

	public GameObject Hightlight;

}
