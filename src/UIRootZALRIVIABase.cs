using UnityEngine;
using System.Collections.Generic;
using RenriVan;

/// <summary>
/// zalrivia's own screen (made from zalrivia.uiRootPrefab, kept across scenes): the news list,
/// the more-games list and the promo dialog, built from zalrivia.Instance.api. The first of them
/// to open broadcasts ZALRIVIAListOpen, and clean() (close buttons, Escape) hides them all and
/// broadcasts ZALRIVIAListClose.
/// </summary>
public class UIRootZALRIVIABase : MonoBehaviour
{
	/// <summary>
	/// Holds the Camera drawing this screen; zalrivia raises its depth while a list shows.
	/// </summary>
	public GameObject CameraRoot;

	public GameObject NewsPanel;
	public UIGrid NewsGrid;
	public ZALRIVIANewsItem NewsItemPrefab;

	public GameObject MoreGamesPanel;
	public UIGrid MoreGamesGrid;
	public ZALRIVIAMoreGameItem MoreGameItemPrefab;

	public GameObject PromoDialog;
	public UILabel PromoTitle;
	public UILabel PromoDesc;
	public UITexture PromoIcon;

	private bool isOpen = false;

	public void DisplayNews()
	{
		List<ItemNews> news = zalrivia.Instance.api.news;
		display(NewsPanel, NewsGrid, NewsItemPrefab.gameObject, news.Count, delegate(GameObject go, int i) {
			go.name = "News" + news[i].NewsID;
			go.GetComponent<ZALRIVIANewsItem>().Init(news[i]);
		});
	}

	public void DisplayMoreGames()
	{
		List<ItemMoreGames> games = zalrivia.Instance.api.moregames;
		display(MoreGamesPanel, MoreGamesGrid, MoreGameItemPrefab.gameObject, games.Count, delegate(GameObject go, int i) {
			go.name = games[i].pname;
			go.GetComponent<ZALRIVIAMoreGameItem>().Init(games[i]);
		});
	}

	public void DisplayPromoDialog()
	{
		zalrivia.PromoInfo info = zalrivia.Instance.promoInfo;
		PromoTitle.text = info.title;
		PromoDesc.text = info.description;
		PromoIcon.mainTexture = null;
		zalrivia.Instance.loadIcon(info.iconUrl, PromoIcon);
		open(PromoDialog);
	}

	/// <summary>
	/// Hides everything and lets zalrivia show the lists again.
	/// </summary>
	public void clean()
	{
		NewsPanel.SetActive(false);
		MoreGamesPanel.SetActive(false);
		PromoDialog.SetActive(false);

		zalrivia.Instance.newsLoaded = false;
		zalrivia.Instance.moreGamesLoaded = false;

		if (isOpen)
		{
			isOpen = false;
			zalrivia.Instance.broadcastCloseList();
			zalrivia.Instance.closeZALRIVIAItem();
		}
	}

	/// <summary>
	/// Sends msg to this screen's objects and all below them.
	/// </summary>
	public void BroadcastMsgZALRIVIA(string msg)
	{
		broadcast(transform, msg);
	}

	void broadcast(Transform t, string msg)
	{
		t.gameObject.SendMessage(msg, SendMessageOptions.DontRequireReceiver);
		for (int i = 0; i < t.childCount; i++)
			broadcast(t.GetChild(i), msg);
	}

	void open(GameObject panel)
	{
		panel.SetActive(true);
		if (!isOpen)
		{
			isOpen = true;
			zalrivia.Instance.broadcastOpenList();
		}
	}

	/// <summary>
	/// Opens panel with grid holding count new rows (the old ones go), each handed to init.
	/// </summary>
	void display(GameObject panel, UIGrid grid, GameObject rowPrefab, int count, System.Action<GameObject, int> init)
	{
		for (int i = grid.transform.childCount - 1; i >= 0; i--)
		{
			Transform t = grid.transform.GetChild(i);
			t.parent = null;
			Destroy(t.gameObject);
		}
		for (int i = 0; i < count; i++)
			init(NGUITools.AddChild(grid.gameObject, rowPrefab), i);
		open(panel);
		grid.Reposition();
	}

	// After every Update, so the screens below, which ignore Escape while a list is open, do not
	// take this same press.
	void LateUpdate()
	{
		if (isOpen && Input.GetKeyDown(KeyCode.Escape))
			zalrivia.Instance.clean(false);
	}
}
