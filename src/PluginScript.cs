using UnityEngine;
using System.Text;
using System.Collections.Generic;
using AndroidPlugin;

/// <summary>
/// The game's door to the native plug-in, kept across scenes. Its Start registers MyEventHandler for
/// the plug-in's callbacks, tells the billing which items the game sells, lets InAppManager check the
/// licence, and starts the cross-promotion client once.
/// </summary>
public class PluginScript : MonoBehaviour
{
	public const string RemoveAdsId = "com.renrivan.game.mahjong3.removeads";

	// Banner ads are shown only while this is true; InAppManager.checkL clears it for a paid licence.
	public bool pub = true;

	private readonly List<PluginProps.InAppItem> inApps = new List<PluginProps.InAppItem>() { new PluginProps.InAppItem(RemoveAdsId) };

	private bool zalriviaStarted = false;

	private static PluginScript _instance;

	public static PluginScript Instance
	{
		get { return _instance; }
	}

	public List<PluginProps.InAppItem> listInApp
	{
		get { return inApps; }
	}

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(this);
	}

	void Start()
	{
		if (_instance != this)
			return;
		Core.Initialize(new MyEventHandler());
		string[] ids = new string[inApps.Count];
		for (int i = 0; i < inApps.Count; i++)
			ids[i] = inApps[i].identifier;
		Inapp.init(ids);
		if (InAppManager.Instance != null)
			InAppManager.Instance.checkL();
		StartZalrivia();
	}

	void Update()
	{
		StartZalrivia();
	}

	// The cross-promotion client may come with a later scene; it is started once, when it exists.
	void StartZalrivia()
	{
		if (!zalriviaStarted && zalrivia.Instance != null)
		{
			zalriviaStarted = true;
			zalrivia.Instance.StartZALRIVIA();
		}
	}

	public void track(string page)
	{
		Analytics.trackPage(page);
	}

	public void showPub(int index)
	{
		if (pub)
			Adskit.showAds(index);
	}

	public void hidePub(int index)
	{
		Adskit.hideAds(index);
	}

	public void rate()
	{
		Core.showBrowser("market://details?id=" + getPName());
	}

	public void share(string msg, string subject, string title, string link)
	{
		Core.share(msg, subject, title, link);
	}

	public void showMoreGames()
	{
		if (zalrivia.Instance != null)
			zalrivia.Instance.showMoreGames();
	}

	public void showOtherGames()
	{
		Zalrivia.showOtherGames();
	}

	// Opens the Facebook overlay on the friends' scores, logging in first when needed.
	public void showMagmaFacebook()
	{
		if (FacebookManager.Instance == null)
			return;
		if (FacebookPlugin.Instance.isConnected)
			showFacebookScores(string.Empty);
		else
			FacebookPlugin.Instance.Login(showFacebookScores, FacebookManager.Instance.showMsg);
	}

	void showFacebookScores(string unused)
	{
		string appName = TextManager.translate["app_name"];
		FacebookManager.Instance.showLeaderboard(appName, TextManager.translate["share_subject"].Replace("%1s", appName), "Invite");
	}

	public bool isSignedIn()
	{
		return GameServices.isSignedIn();
	}

	public void showLeaderboards()
	{
		GameServices.Leaderboards.showAll();
	}

	public void showAchievements()
	{
		GameServices.Achievements.show();
	}

	public void submitScore(string leaderboardId, long score)
	{
		GameServices.Leaderboards.submitScore(leaderboardId, score);
	}

	public void submitAchievement(string id)
	{
		GameServices.Achievements.unlock(id);
	}

	public void showBuyFeature(string identifier, string title, string description)
	{
		Inapp.purchase(identifier);
	}

	public void restorePurchases()
	{
		Inapp.restore();
	}

	// The cloud state is the game services' state slot 0, readable once signed in.
	public void initCloud()
	{
		if (GameServices.isSignedIn())
			GameServices.AppState.load(0);
	}

	// iOS keeps the statistics under a key of its cloud store; here they go to the same state slot
	// that CloudManager.commitSnapshot fills, in the same encoding.
	public void saveStringForCloudIOS(string key, string value)
	{
		GameServices.AppState.update(0, Encoding.Unicode.GetBytes(value));
	}

	public string getPName()
	{
		return Core.PackageName;
	}
}
