using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using RenriVan;
using UnityEngine;
using Xunit;

// Intro screen, cross-promotion (zalrivia) and the Facebook overlay (issue 6), run against the
// promo API stand-in (PromoApiServer) and the Facebook stand-in.
public class PromoTests : IDisposable
{
	/// <summary>
	/// Every URL the game asks the engine to open, in order.
	/// </summary>
	readonly List<string> opened = new List<string>();
	readonly string baseUrl;

	public PromoTests()
	{
		TestKit.Fresh();
		// Start returns the server's base URL, and each client's path is appended to it.
		baseUrl = PromoApiServer.Start();
		MagmaIntroScreen.apiUrl = baseUrl + PromoApiServer.IntroPath;
		zalrivia.apiUrl = baseUrl + PromoApiServer.ZalriviaPath;
		EngineHost.OnUrlOpened = u => opened.Add(u);
		// Null means there is no scores file, which the no-scores test relies on.
		FacebookPlugin.ScoresFile = null;
	}

	public void Dispose()
	{
		EngineHost.OnUrlOpened = null;
		FacebookPlugin.ScoresFile = null;
	}

	// ---- helpers ----

	static GameObject Obj(string name)
	{
		// First throws when no scene object has the name, so a missing object fails the test at
		// this point.
		return EngineHost.SceneObjects.First(o => o.name == name);
	}

	static List<T> All<T>() where T : Component
	{
		// Collects the T component from each scene object that has one.
		return EngineHost.SceneObjects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();
	}

	static void Click(GameObject go)
	{
		// A false result from UICamera.Click fails the test, so a button that cannot take the
		// click does not pass silently.
		Assert.True(UICamera.Click(go), go.name + " not clickable");
	}

	static string Data(string file)
	{
		// CreateDirectory does nothing if the folder already exists, so every call makes sure
		// writes into the folder can succeed.
		Directory.CreateDirectory(EngineHost.PersistentDataPath);
		return Path.Combine(EngineHost.PersistentDataPath, file);
	}

	// A click report the server got after `before` reports, containing all the parts.
	static void AssertReported(int before, params string[] parts)
	{
		// Skip(before) ignores reports that were already there, and every part must appear in one
		// and the same report. The wait lasts up to five seconds because reports are sent
		// asynchronously.
		TestKit.RunUntil(() => PromoApiServer.Clicks.Skip(before).Any(c => parts.All(c.Contains)), 5f);
	}

	static string DeadUrl()
	{
		// Port 0 asks the system for a free port, and stopping the listener releases it, so the
		// returned URL points at a port where nothing is listening.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return "http://127.0.0.1:" + port + "/";
	}

	// The stand-in's payload with {base} filled in, changed by edit, as a file:// URL (no gzip).
	string PayloadFile(string name, Func<string, string> edit)
	{
		// Reads the payload from the "promo" folder next to the test binaries and puts the running
		// server's address in place of each {base}.
		string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "promo", name)).Replace("{base}", baseUrl);
		string path = Data("test-" + name);
		File.WriteAllText(path, edit(json));
		return "file://" + path;
	}

	static zalrivia NewZalrivia()
	{
		zalrivia z = new GameObject("zalrivia").AddComponent<zalrivia>();
		// The package name is sent in click reports and is compared with a promo's package to
		// detect an installed game.
		z.PackageName = SceneKit.PackageName;
		z.uiRootPrefab = SceneKit.ZalriviaScreenPrefab();
		return z;
	}

	// One launch of the client: the payload loaded, then Update's promo choice and its dialog.
	static void Launch(zalrivia z)
	{
		// A finished load replaces api with a new object, so comparing references tells when this
		// launch's load is done. The extra 0.3 seconds lets Update choose and show a promo.
		ApiBase before = z.api;
		z.StartZALRIVIA();
		TestKit.RunUntil(() => z.api != before);
		EngineHost.Run(0.3f);
	}

	static int Pref(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	// ---- intro screen ----

	[Fact]
	public void IntroScreen_ListsTheApiGames_ReportsAClick_AndPlayGoesHome()
	{
		TestKit.Load("SplashScreen");
		// Waits until there are four buttons and every icon texture has loaded.
		TestKit.RunUntil(() => All<IntroScreenButton>().Count == 4 && All<IntroScreenButton>().All(b => b.icon.mainTexture != null));
		// Buttons are named by index, so sorting by name restores the API's order.
		List<IntroScreenButton> buttons = All<IntroScreenButton>().OrderBy(b => b.name).ToList();
		Assert.Equal(new[] { "Solitaire Garden", "Word Harbour", "Tile Lagoon", "Jigsaw Meadow" }, buttons.Select(b => b.label.text));
		Assert.Equal("0001button", buttons[1].name);
		TestKit.RunUntil(() => Obj("LoadingProgress").GetComponent<UILabel>().text == "100%");

		int before = PromoApiServer.Clicks.Length;
		// Clicking the second game reports a prehome click that names both that game's package and
		// this app's, and opens that game's store page.
		Click(buttons[1].gameObject);
		AssertReported(before, "prehome", "a=cph", "pn2=com.example.wordharbour", "pn=" + SceneKit.PackageName);
		Assert.Contains("market://details?id=com.example.wordharbour", opened);

		Click(Obj("IntroPlay"));
		TestKit.RunUntil(() => Application.loadedLevelName == "Home");
	}

	[Fact]
	public void IntroScreen_Escape_GoesHome()
	{
		TestKit.Load("SplashScreen");
		EngineHost.PressKey(KeyCode.Escape);
		TestKit.RunUntil(() => Application.loadedLevelName == "Home");
	}

	const string OneGame = "{\"OK\":\"1\",\"items\":[{\"appid\":5,\"name\":\"Cached Game\",\"pname\":\"com.example.cached\",\"url\":\"market://x\",\"iconurl\":\"\"}]}";

	[Fact]
	public void IntroScreen_UsesACacheUnder15Minutes_ElseTheApi()
	{
		// A cache file written just now is under 15 minutes old, so the API is not asked.
		File.WriteAllText(Data("mmusiaprehomejsoncache"), OneGame);
		TestKit.Load("SplashScreen");
		TestKit.RunUntil(() => All<IntroScreenButton>().Count == 1);
		EngineHost.Run(1f);
		Assert.Equal("Cached Game", All<IntroScreenButton>().Single().label.text);

		TestKit.Fresh();
		File.WriteAllText(Data("mmusiaprehomejsoncache"), OneGame);
		// Dated 16 minutes back, the cache is past the limit, so the API is asked and its
		// four-game answer overwrites the cache file.
		File.SetLastWriteTime(Data("mmusiaprehomejsoncache"), DateTime.Now.AddMinutes(-16));
		TestKit.Load("SplashScreen");
		TestKit.RunUntil(() => All<IntroScreenButton>().Count == 4);
		Assert.Contains("Tile Lagoon", File.ReadAllText(Data("mmusiaprehomejsoncache")));
	}

	[Fact]
	public void IntroScreen_ApiDown_RetriesThenTakesAnyCache_OrStaysEmpty()
	{
		// With the API unreachable, the screen retries and then uses the cache whatever its age,
		// here three days.
		MagmaIntroScreen.apiUrl = DeadUrl();
		File.WriteAllText(Data("mmusiaprehomejsoncache"), OneGame);
		File.SetLastWriteTime(Data("mmusiaprehomejsoncache"), DateTime.Now.AddDays(-3));
		TestKit.Load("SplashScreen");
		TestKit.RunUntil(() => All<IntroScreenButton>().Count == 1);

		TestKit.Fresh();
		// With neither a cache nor the API, the screen still has no buttons after four seconds.
		MagmaIntroScreen.apiUrl = DeadUrl();
		TestKit.Load("SplashScreen");
		EngineHost.Run(4f);
		Assert.Empty(All<IntroScreenButton>());
	}

	[Fact]
	public void IntroScreen_PlainAnswer_IsReadAsText()
	{
		MagmaIntroScreen.apiUrl = PayloadFile("prehome.json", j => j);
		TestKit.Load("SplashScreen");
		TestKit.RunUntil(() => All<IntroScreenButton>().Count == 4);
	}

	[Fact]
	public void LoadJsonInApiObj_AddsItemsOnlyWhenOkIsOne()
	{
		MagmaIntroScreen intro = new GameObject("intro").AddComponent<MagmaIntroScreen>();
		// With OK set to 0, the items are ignored.
		intro.loadJsonInApiObj("{\"OK\":0,\"items\":[{\"appid\":1,\"name\":\"A\",\"pname\":\"a\",\"url\":\"u\",\"iconurl\":\"i\"}]}");
		Assert.Empty(intro.apiPreHome.items);

		// OK as the number 1 and as the string "1" are both accepted. Items accumulate across
		// calls instead of replacing each other, which gives 2, and the numeric appid 1 is read as
		// the string "1".
		intro.loadJsonInApiObj("{\"OK\":1,\"items\":[{\"appid\":1,\"name\":\"A\",\"pname\":\"a\",\"url\":\"u\",\"iconurl\":\"i\"}]}");
		intro.loadJsonInApiObj(OneGame);
		Assert.Equal(2, intro.apiPreHome.items.Count);
		MagmaIntroScreen.preHome.preHomeItem first = intro.apiPreHome.items[0];
		Assert.Equal(new[] { "1", "A", "a", "u", "i" }, new[] { first.appid, first.name, first.pname, first.url, first.iconurl });
		Assert.Equal("com.example.cached", intro.apiPreHome.items[1].pname);
	}

	// ---- zalrivia ----

	[Fact]
	public void Zalrivia_ParsesThePayload_RefererAfterQuestionMarkOrAmpersand()
	{
		zalrivia z = NewZalrivia();
		z.RefererComplement = "ref";
		Launch(z);

		// A link that already contains "?" gets "&-ref" appended, and a link without one gets
		// "?-ref".
		Assert.Equal("market://details?id=com.example.tilelagoon&-ref", z.api.news[0].NewsUrlMarket);
		Assert.Equal(baseUrl + "store/wintertiles?-ref", z.api.news[1].NewsUrlMarket);
		Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), z.api.news[0].NewsDate);
		Assert.Equal(new[] { 1, 1, 0 }, z.api.moregames.Select(m => m.free));
		Assert.Equal(new[] { 31, 32, 0 }, z.api.promo.Select(p => p.promoId));
		Assert.Equal(1, z.api.HasNewNews);
		Assert.Equal(7, z.api.appodayId);
		Assert.Equal(baseUrl + "icons/jigsawmeadow.png", z.api.appodayIconUrl);
	}

	[Fact]
	public void Zalrivia_GzipAnswer_IsUncompressedAndCachedAsText_PlainAnswerReadAsIs()
	{
		zalrivia z = NewZalrivia();
		Launch(z);
		// The cache holds the uncompressed JSON, starting with "{", even though the server's
		// answer is gzip.
		Assert.StartsWith("{", File.ReadAllText(Data("mmusiajsoncache")));
		Assert.Equal(2, z.api.news.Count);

		zalrivia.apiUrl = PayloadFile("zalrivia.json", j => j.Replace("Tile Lagoon is out", "Plain news"));
		Launch(z);
		Assert.Equal("Plain news", z.api.news[0].NewsTitle);
	}

	[Fact]
	public void Zalrivia_BadNewsItem_IsSkipped_ApiDownTakesTheCache()
	{
		zalrivia z = NewZalrivia();
		// A NewsID written as a string makes that item fail to parse; the item is dropped and the
		// rest of the payload still loads.
		zalrivia.apiUrl = PayloadFile("zalrivia.json", j => j.Replace("\"NewsID\": 12", "\"NewsID\": \"twelve\""));
		Launch(z);
		Assert.Equal(11, z.api.news.Single().NewsID);

		zalrivia.apiUrl = DeadUrl();
		ApiBase before = z.api;
		// With the port dead, the client retries and then falls back to the cached payload, which
		// is why the wait here is longer, at 8 seconds.
		z.StartZALRIVIA();
		TestKit.RunUntil(() => z.api != before, 8f);
		Assert.Equal(11, z.api.news.Single().NewsID);
	}

	[Fact]
	public void Zalrivia_PromoDialog_FromTheSecondLaunch_OncePerPromo_TheNextEveryThirdLaunch()
	{
		zalrivia z = NewZalrivia();
		// The first launch shows no promo: slot 1 stays 0 and promoInfo stays null.
		Launch(z);
		Assert.Equal(0, Pref("ZALRIVIA_LatestPromoIDPref1"));
		Assert.Null(z.promoInfo);

		// The second launch shows promo 31 and records it in slot 1.
		Launch(z);
		Assert.Equal(31, Pref("ZALRIVIA_LatestPromoIDPref1"));
		Assert.Equal("Try Tile Lagoon", z.promoInfo.title);
		Assert.True(Obj("ZalriviaPromo").activeInHierarchy);
		Assert.Equal("Try Tile Lagoon", Obj("PromoTitle").GetComponent<UILabel>().text);

		int before = PromoApiServer.Clicks.Length;
		// Download reports the click with the promo id and dlg=1, opens the store page and closes
		// the dialog.
		Click(Obj("ZALRIVIAPromoDownload"));
		AssertReported(before, "a=clickpromo", "prid=31", "dlg=1");
		Assert.Contains("market://details?id=com.example.tilelagoon", opened);
		Assert.False(Obj("ZalriviaPromo").activeSelf);

		// Launches three and four show nothing new; the fifth launch, three after the first promo,
		// shows promo 32 and records it in slot 2.
		Launch(z);
		Launch(z);
		Assert.Equal(0, Pref("ZALRIVIA_LatestPromoIDPref2"));
		Launch(z);
		Assert.Equal(32, Pref("ZALRIVIA_LatestPromoIDPref2"));
		Assert.Equal("Try Word Harbour", z.promoInfo.title);
	}

	[Fact]
	public void PromoDialog_OnASecondLaunch_FromTheStart()
	{
		// A stored launch count of 1 makes the splash screen's start a second launch, so the
		// dialog appears without the test calling StartZALRIVIA.
		PlayerPrefs.SetInt("ZALRIVIA_launchCount", 1);
		TestKit.Load("SplashScreen");
		TestKit.RunUntil(() => Obj("ZalriviaPromo").activeInHierarchy);
		Assert.Equal("Try Tile Lagoon", Obj("PromoTitle").GetComponent<UILabel>().text);
		TestKit.Click("ZALRIVIAPromoClose");
		Assert.False(Obj("ZalriviaPromo").activeSelf);
	}

	[Fact]
	public void Zalrivia_InstalledPromo_IsSkipped_AndTheNextShown()
	{
		// Promo 31 now names this app's own package, so it counts as installed.
		zalrivia.apiUrl = PayloadFile("zalrivia.json", j => j.Replace("\"promoPName\": \"com.example.tilelagoon\"", "\"promoPName\": \"" + SceneKit.PackageName + "\""));
		zalrivia z = NewZalrivia();
		Launch(z);
		Launch(z);
		// 31 is recorded in slot 1 even though it was never shown, and 32 is shown in the same
		// launch.
		Assert.Equal(31, Pref("ZALRIVIA_LatestPromoIDPref1"));
		Assert.Equal(32, Pref("ZALRIVIA_LatestPromoIDPref2"));
		Assert.Equal("Try Word Harbour", z.promoInfo.title);
		Click(Obj("ZALRIVIAPromoClose"));
		Assert.False(Obj("ZalriviaPromo").activeSelf);
	}

	[Fact]
	public void MoreGames_FromHome_ListsGames_ReportsAClick_EscapeCloses()
	{
		TestKit.Load("Home");
		TestKit.RunUntil(() => zalrivia.Instance.api != null);
		MainHome home = Obj("Home").GetComponent<MainHome>();
		// Several objects can be named MoreGames, so only the active one is clicked.
		Click(EngineHost.SceneObjects.First(o => o.name == "MoreGames" && o.activeInHierarchy));
		TestKit.RunUntil(() => All<ZALRIVIAMoreGameItem>().Count == 3);
		Assert.True(home.zalriviaIsOpen);
		List<ZALRIVIAMoreGameItem> items = All<ZALRIVIAMoreGameItem>();
		Assert.Equal("Solitaire Garden", items[0].title.text);
		TestKit.RunUntil(() => items.All(i => i.icon.mainTexture != null));

		int before = PromoApiServer.Clicks.Length;
		// Each item is named by its package, which is how the click finds that row.
		TestKit.Click("com.example.tilelagoon");
		AssertReported(before, "a=moregame", "pn2=com.example.tilelagoon");
		Assert.Contains("market://details?id=com.example.tilelagoon", opened);

		// Escape closes the open list without bringing up the quit dialog.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.False(home.zalriviaIsOpen);
		Assert.False(Obj("ZalriviaMoreGames").activeSelf);
		Assert.False(home.QuitUI.activeSelf);

		// Opening the list again shows the same three items, not six.
		PluginScript.Instance.showMoreGames();
		EngineHost.Frame();
		Assert.True(Obj("ZalriviaMoreGames").activeSelf);
		Assert.Equal(3, All<ZALRIVIAMoreGameItem>().Count);
	}

	[Fact]
	public void News_ListsTheNews_AClickOpensItsStoreLink()
	{
		TestKit.Load("Home");
		TestKit.RunUntil(() => zalrivia.Instance.api != null);
		TestKit.Click("News");   // Home's news button
		List<ZALRIVIANewsItem> items = All<ZALRIVIANewsItem>();
		Assert.Equal(new[] { "Tile Lagoon is out", "Winter tiles" }, items.Select(i => i.title.text));

		int before = PromoApiServer.Clicks.Length;
		// News items are named "News" followed by their NewsID.
		TestKit.Click("News12");
		AssertReported(before, "a=click", "nid=12");
		Assert.Contains(items[0].url, opened);
		Click(Obj("ZALRIVIANewsClose"));
		Assert.False(Obj("ZalriviaNews").activeSelf);
	}

	[Fact]
	public void AppOfTheDay_ShowsItsIconAndFrame_AClickOpensAndReports()
	{
		TestKit.Load("Home");
		GameObject button = Obj("NGUIButtonAppOfTheDayAndroid");
		// Waits for the icon download; the frame is checked after one more frame.
		TestKit.RunUntil(() => button.GetComponent<UITexture>().mainTexture != null);
		EngineHost.Frame();
		Assert.True(Obj("Home").GetComponent<MainHome>().appofdayFrame.enabled);

		int before = PromoApiServer.Clicks.Length;
		Click(Obj("AppOfTheDay"));
		AssertReported(before, "a=appoday", "aodid=7");
		Assert.Contains("market://details?id=com.example.jigsawmeadow", opened);
	}

	[Fact]
	public void MoreGames_FromTheGame_TellsTheGameTheListIsOpen()
	{
		TestKit.Load("Game");
		TestKit.RunUntil(() => zalrivia.Instance.api != null);
		MainScript game = Obj("GameRoot").GetComponent<MainScript>();
		TestKit.Click("OpenToolBar");
		// 0.6 seconds lets the toolbar finish opening; the wait below lasts until the pause screen
		// is up and its tween is no longer active.
		EngineHost.Run(0.6f);
		TestKit.Click("PauseBackground");
		TestKit.RunUntil(() => game.NGUIPause.activeSelf && !game.TW_Pause[0].isActiveAndEnabled);
		TestKit.Click("MoreGames");   // the pause screen's button
		TestKit.RunUntil(() => All<ZALRIVIAMoreGameItem>().Count == 3);
		Assert.True(game.zalriviaIsOpen);
		Click(Obj("ZALRIVIAMoreGamesClose"));
		Assert.False(game.zalriviaIsOpen);
	}

	[Fact]
	public void HomeLinks_OtherGamesNewsletterAndPrivacy()
	{
		TestKit.Load("Home");
		Func<string, GameObject> button = n => EngineHost.SceneObjects.First(o => o.name == n && o.activeInHierarchy);
		Click(button("NewsLetter"));
		// Matches the newsletter URL by its query parts instead of the full address.
		TestKit.RunUntil(() => opened.Any(u => u.Contains("quid=nl") && u.EndsWith("source=mahjong3")));
		Click(button("PrivacyPolicies"));
		TestKit.RunUntil(() => opened.Contains("http://www.renrivan.com/privacypolicy/"));
		// Only log lines written after this count are searched.
		int lines = AndroidDevice.Device.Log.Count;
		Click(button("OtherGames"));
		TestKit.RunUntil(() => AndroidDevice.Device.Log.Skip(lines).Any(l => l.Contains("other games")));
	}

	// ---- Facebook overlay ----

	string Scores(params (string name, int score)[] friends)
	{
		// The file is named by the friend count, and ids run from 100 upward.
		string path = Data("fb-scores-" + friends.Length + ".json");
		File.WriteAllText(path, "[" + string.Join(",", friends.Select((f, i) => "{\"id\":\"" + (100 + i) + "\",\"name\":\"" + f.name + "\",\"score\":" + f.score + "}")) + "]");
		return path;
	}

	static void LogIn()
	{
		FacebookPlugin.Instance.Login(null, null);
		EngineHost.Frame();
	}

	static List<ItemLeaderboard> Rows()
	{
		// Rows are sorted by their rank label as strings, which matches rank order for the
		// single-digit ranks used here.
		return All<ItemLeaderboard>().OrderBy(r => r.number.text).ToList();
	}

	[Fact]
	public void Facebook_LogIn_ScoresRankedFrom1_LogOut()
	{
		// The scores are given out of order, so the ranking step is tested.
		FacebookPlugin.ScoresFile = Scores(("Bob", 900), ("Alice", 4200), ("Carol", 1500));
		TestKit.Load("Home");
		TestKit.Click("Facebook");   // Home's button: logs in, then the scores
		TestKit.RunUntil(() => Rows().Count == 3);
		EngineHost.Run(0.2f);
		Assert.True(FacebookManager.Instance.AppScore.isActive);
		Assert.False(FacebookManager.Instance.Loading.isActive);
		Assert.True(FacebookManager.Instance.Background.activeSelf);
		// Rows are ranked by descending score: 4200, 1500, 900.
		Assert.Equal(new[] { "#1", "#2", "#3" }, Rows().Select(r => r.number.text));
		Assert.Equal(new[] { "Alice", "Carol", "Bob" }, Rows().Select(r => r.name.text));
		Assert.Equal("4200", Rows()[0].score.text);
		// Every row shows its default picture.
		Assert.All(Rows(), r => Assert.Same(r.defaultPicture, r.picture.mainTexture));

		// The invite writes to the console, so the console is captured and restored in finally,
		// which keeps it restored even if the click fails.
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			Click(Obj("FacebookInvite"));
			EngineHost.Frame();
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("Facebook invite: ", printed.ToString());

		GameObject login = Obj("FacebookLogin");
		// The login button toggles: the first click logs out, and the second logs back in and
		// shows a message.
		Click(login);
		Assert.False(FacebookPlugin.Instance.isConnected);
		Assert.Equal("Log in", login.GetComponent<FacebookUIButton>().label.text);
		Click(login);
		TestKit.RunUntil(() => FacebookManager.Instance.Message.isActive);
		Assert.Equal("You are now connected", FacebookManager.Instance.Message.GetComponent<PanelMessage>().label.text);
		Assert.Equal("Log out", login.GetComponent<FacebookUIButton>().label.text);

		// Escape closes the message first and leaves the scores panel open.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.False(FacebookManager.Instance.Message.isActive);
		Assert.True(FacebookManager.Instance.AppScore.isActive);
		Click(Obj("FacebookCloseLeaderboard"));
		Assert.False(FacebookManager.Instance.isOpen);
	}

	[Fact]
	public void Facebook_NoScoresFile_HidesLoading_NoRows()
	{
		TestKit.Load("Home");
		PluginScript.Instance.showMagmaFacebook();
		EngineHost.Run(0.5f);
		Assert.False(FacebookManager.Instance.Loading.isActive);
		Assert.True(Obj("ScoresGrid").activeSelf);
		Assert.Empty(All<ItemLeaderboard>());
	}

	[Fact]
	public void GenerateLeaderboard_ReusesItsRows()
	{
		FacebookPlugin.ScoresFile = Scores(("Bob", 900), ("Alice", 4200), ("Carol", 1500));
		TestKit.Load("Home");
		LogIn();
		PluginScript.Instance.showMagmaFacebook();
		TestKit.RunUntil(() => Rows().Count == 3);
		List<ItemLeaderboard> first = Rows();

		// The second list is shorter, two friends instead of three.
		FacebookPlugin.ScoresFile = Scores(("Dan", 10), ("Eve", 20));
		FacebookManager.Instance.hideLeaderboard();
		FacebookManager.Instance.showLeaderboard("t", "m", "Invite");
		TestKit.RunUntil(() => Rows()[0].name.text == "Eve");
		EngineHost.Frame();
		Assert.Equal(2, All<ItemLeaderboard>().Count);   // the third row is gone
		// The existing row object is reused for the new first entry, and the surplus third row is
		// removed.
		Assert.Same(first[0], Rows()[0]);
		Assert.Equal("Dan", Rows()[1].name.text);
	}

	[Fact]
	public void Facebook_PermissionButton_RunsItsActionOnlyWhenConnected()
	{
		TestKit.Load("Home");
		int acted = 0;
		FacebookManager.Instance.showPermission("Publish your score?", "Publish", () => acted++);
		EngineHost.Frame();
		// Before login, the click leaves the action unrun and the panel open.
		Click(Obj("FacebookBtnPermission"));
		Assert.Equal(0, acted);
		Assert.True(FacebookManager.Instance.Permission.isActive);

		LogIn();
		Click(Obj("FacebookBtnPermission"));
		Assert.Equal(1, acted);
		Assert.False(FacebookManager.Instance.Permission.isActive);
	}

	[Fact]
	public void FacebookPanels_FollowTheOrientation()
	{
		FacebookPlugin.ScoresFile = Scores(("Alice", 4200), ("Bob", 900));
		TestKit.Load("Home");
		FacebookManager fb = FacebookManager.Instance;
		UISprite board = Obj("FacebookScores").GetComponent<GenerateLeaderboard>().background;

		// In portrait the overlay's manual height is 1280, and the message background keeps its
		// aspect ratio based on width.
		EngineHost.SetScreen(1080, 1920, 160);
		EngineHost.Frame();
		Assert.Equal(1280, fb.GetComponent<UIRoot>().manualHeight);
		fb.showMsg("hello");
		EngineHost.Frame();
		UISprite msg = fb.Message.GetComponent<PanelMessage>().background;
		Assert.Equal(UIWidget.AspectRatioSource.BasedOnWidth, msg.keepAspectRatio);
		// 1080 * (1 - 0.8f) is a hair under 216 in floats, and the offset is truncated.
		Assert.Equal(215, msg.leftAnchor.absolute);
		Assert.Equal(-215, msg.rightAnchor.absolute);
		fb.hideMsg();

		LogIn();
		fb.showLeaderboard("t", "m", "Invite");
		TestKit.RunUntil(() => Rows().Count == 2);
		EngineHost.Run(0.2f);
		UIGrid grid = Obj("ScoresGrid").GetComponent<UIGrid>();
		// In portrait there is one row per line, each cell is the board width minus 15, and each
		// row is 100 narrower than the board.
		Assert.Equal(1, grid.maxPerLine);
		Assert.Equal(board.width - 15, grid.cellWidth);
		Assert.Equal(board.width - 100, Rows()[0].GetComponent<UIWidget>().width);

		// In landscape there are two rows per line. The cell width is the float (width - 15) / 2,
		// and the row width is (width - 200) / 2 with integer division.
		EngineHost.SetScreen(1280, 720, 160);
		EngineHost.Run(0.2f);
		Assert.Equal(720, fb.GetComponent<UIRoot>().activeHeight);
		Assert.Equal(2, grid.maxPerLine);
		Assert.Equal((board.width - 15) / 2f, grid.cellWidth);
		Assert.Equal((board.width - 200) / 2, Rows()[1].GetComponent<UIWidget>().width);

		fb.showPermission("p", "Publish", () => { });
		EngineHost.Frame();
		PanelPermission permission = fb.Permission.GetComponent<PanelPermission>();
		// The permission panel keeps its aspect ratio based on height in landscape.
		Assert.Equal(UIWidget.AspectRatioSource.BasedOnHeight, permission.background.keepAspectRatio);
		Assert.Equal(72, permission.background.bottomAnchor.absolute);
		Assert.Equal(-72, permission.background.topAnchor.absolute);
	}
}
