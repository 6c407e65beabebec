using UnityEngine;
using RenriVan;

/// <summary>
/// A row of the more-games list; a click opens the game's store page and reports it.
/// </summary>
public class ZALRIVIAMoreGameItem : MonoBehaviour
{
	public UILabel title;
	public UITexture icon;

	[HideInInspector]
	public string pname;
	[HideInInspector]
	public string url;

	public void Init(ItemMoreGames mg)
	{
		pname = mg.pname;
		url = mg.urlMarket;
		title.text = mg.title;
		zalrivia.Instance.loadIcon(mg.urlImg, icon);
	}

	void OnClick()
	{
		zalrivia.Instance.moreGamesDownload(this);
	}
}
