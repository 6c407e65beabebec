using UnityEngine;
using RenriVan;

/// <summary>
/// A row of the news list; a click opens the news' store link and reports it.
/// </summary>
public class ZALRIVIANewsItem : MonoBehaviour
{
	public UILabel title;
	public UILabel desc;
	public UITexture image;

	[HideInInspector]
	public int id;
	[HideInInspector]
	public string url;

	public void Init(ItemNews nw)
	{
		id = nw.NewsID;
		url = nw.NewsUrlMarket;
		title.text = nw.NewsTitle;
		desc.text = nw.NewsDesc;
		zalrivia.Instance.loadIcon(nw.imgUrl, image);
	}

	void OnClick()
	{
		zalrivia.Instance.newsDownload(this);
	}
}
