// The persistent managers that the first scene (SplashScreen) holds in the Unity project, and the
// blank art assets they reference (tile-set atlases, tables atlas, season backgrounds, the
// ask-for-rate prefab, the Facebook overlay, zalrivia's screen prefab). Each manager sits on its own
// object named after its class; their Awake keeps them with DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static partial class SceneKit
{
	public const string PackageName = "com.renrivan.game.mahjong3";
	public static readonly string[] TileSets = { "classic", "wood", "jade" };
	public static readonly string[] Seasons = { "Spring", "Summer", "Autumn", "Winter" };

	static UIAtlas tablesAtlas;
	static UIAtlas[] tileAtlases;
	static GameObject[] backgrounds;

	/// <summary>Creates the persistent managers unless a GlobalVariables object already lives (the SplashScreen builder, or a test loading a later scene first).</summary>
	public static void EnsureManagers()
	{
		if (EngineHost.SceneObjects.Any(o => o.GetComponent<GlobalVariables>() != null))
			return;

		NewGlobalVariables();
		NewObject<PluginScript>(null, "PluginScript");
		NewSoundManager();
		NewObject<AchievementsManager>(null, "AchievementsManager");
		NewObject<CloudManager>(null, "CloudManager");
		NewObject<InAppManager>(null, "InAppManager");
		NewFacebookManager();
		NewZalrivia();
		FontManager fonts = NewObject<FontManager>(null, "FontManager");
		fonts.SystemFont = new Font("SystemFont");
	}

	// ---- blank assets (kept out of the scene, made again after EngineHost.Reset) ----

	/// <summary>The tables atlas: "&lt;name&gt;.mhx" for every layout file in Resources/AllTables, in name order.</summary>
	public static UIAtlas TablesAtlas()
	{
		if (tablesAtlas == null)
			tablesAtlas = NewAtlas("Tables Atlas", TableNames());
		return tablesAtlas;
	}

	public static List<string> TableNames()
	{
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "AllTables");
		return Directory.GetFiles(dir).Select(Path.GetFileName).Where(f => f.EndsWith(".mhx"))
			.OrderBy(f => f, StringComparer.Ordinal).ToList();
	}

	/// <summary>One atlas a tile set, 42 tile sprites each ("classic_0".."classic_41").</summary>
	public static UIAtlas[] TileAtlases()
	{
		if (tileAtlases == null || tileAtlases.Any(a => a == null))
			tileAtlases = TileSets.Select(s => NewAtlas("Tiles " + s, Names(s + "_", 42))).ToArray();
		return tileAtlases;
	}

	/// <summary>The four season backgrounds (Spring, Summer, Autumn, Winter): objects holding a blank UITexture.</summary>
	public static GameObject[] Backgrounds()
	{
		if (backgrounds == null || backgrounds.Any(b => b == null))
		{
			backgrounds = Seasons.Select(s =>
			{
				GameObject bg = NewPrefab("Background " + s);
				UITexture tex = bg.AddComponent<UITexture>();
				tex.mainTexture = new Texture2D(4, 4);
				tex.mainTexture.name = "background_" + s.ToLowerInvariant();
				return bg;
			}).ToArray();
		}
		return backgrounds;
	}

	// ---- managers ----

	static void NewGlobalVariables()
	{
		GlobalVariables g = NewObject<GlobalVariables>(null, "GlobalVariables");
		g.buttonTweenScale = new Vector3(1.1f, 1.1f, 1f);
		g.buttonTweenColor = new Color(0.8f, 0.8f, 0.8f);
		g.tilesAtlas = TileAtlases();
		g.Backgrounds = Backgrounds();
		g.tables_atlas = TablesAtlas();
		g.askPrefab = AskForRatePrefab();
		g.currentLoadingScene = string.Empty;
		// The inspector's table: the first layout (a game scene loaded first plays it).
		g.TableName = TableNames()[0];
		g.TableID = g.TableName.Replace(".mhx", string.Empty);
		SetPreferenceKeys(g);
	}

	/// <summary>SoundManager with a silent clip per sound and music (blank art); select_sound is the menu click.</summary>
	static void NewSoundManager()
	{
		SoundManager sound = NewObject<SoundManager>(null, "SoundManager");
		sound.sounds = Enum.GetNames(typeof(GlobalEnums.enumSound)).Select(n => AudioClip.Create(n, 11025, 1, 44100, false)).ToArray();
		sound.musics = Enum.GetNames(typeof(GlobalEnums.enumMusic)).Select(n => AudioClip.Create(n, 44100 * 60, 2, 44100, false)).ToArray();
		sound.select_sound = sound.sounds[(int)GlobalEnums.enumSound.MenuClic];
	}

	/// <summary>The preferences' keys are their field names (PlayerPreference's own fallback); these start true, as set in the inspector.</summary>
	static void SetPreferenceKeys(GlobalVariables g)
	{
		g.firstLaunch.defaultValue = true;
		g.firstTuto.defaultValue = true;
		g.showAskForRate.defaultValue = true;
		g.PlaySound.defaultValue = true;
		g.PlayMusic.defaultValue = true;
		g.UseEffects.defaultValue = true;
		g.autoConnect.defaultValue = true;
	}

	/// <summary>The ask-for-rate popup (GlobalVariables.askPrefab): Ask4RateScript with a landscape and a portrait panel, each with Yes, Close and Never again.</summary>
	public static GameObject AskForRatePrefab()
	{
		GameObject ask = NewPrefab("AskForRate");
		Ask4RateScript script = ask.AddComponent<Ask4RateScript>();
		ask.AddComponent<UIPanel>().depth = 50;
		List<UILabel> texts = new List<UILabel>();
		foreach (string side in new[] { "Landscape", "Portrait" })
		{
			// The popup fades and slides in when made (its tweens play), and out again on closing.
			GameObject panel = NewObject(ask, "Ask" + side);
			panel.AddComponent<UIPanel>();
			TweenAlpha alpha = AddTween<TweenAlpha>(panel, 0.3f, true);
			alpha.from = 0f;
			alpha.to = 1f;
			UISprite frame = AddSprite(panel, "AskBackground", null, "popup_background", 700, 420);
			TweenAnchor slide = AddTween<TweenAnchor>(frame.gameObject, 0.3f, true);
			slide.vertical = true;
			slide.from = new[] { -300, -720 };
			slide.to = new[] { 210, -210 };
			texts.Add(AddLabel(panel, "AskText", "If you enjoy %1s, please take a moment to rate it.", 600, 160));
			AddAskButton(panel, "AskYes", "Rate it", Ask4RateButton.enumAskButton.Yes);
			AddAskButton(panel, "AskClose", "Later", Ask4RateButton.enumAskButton.Close);
			AddAskButton(panel, "AskNeverAgain", "Never again", Ask4RateButton.enumAskButton.NeverAgain);
			if (side == "Landscape")
				script.landscape = panel;
			else
				script.portrait = panel;
		}
		script.AskText = texts.ToArray();
		return ask;
	}

	static void AddAskButton(GameObject panel, string name, string text, Ask4RateButton.enumAskButton type)
	{
		UISprite button = AddButton(panel, name, 200, 70);
		button.gameObject.AddComponent<Ask4RateButton>().type = type;
		AddLabel(button.gameObject, "Label", text, 180, 50);
	}

	// ---- Facebook overlay ----

	static void NewFacebookManager()
	{
		GameObject root = NewUIRoot(null, "FacebookManager");
		FacebookManager fb = root.AddComponent<FacebookManager>();

		fb.Background = Hidden(NewObject(root, "FacebookBackground"));
		AddSprite(fb.Background, "Dim", null, "facebook_background", 1280, 1280);
		AddFacebookButton(fb.Background, enumFacebookUIButton.Login, "Log out");
		AddFacebookButton(fb.Background, enumFacebookUIButton.showScores, "Scores");
		AddFacebookButton(fb.Background, enumFacebookUIButton.showMessage, "Message");
		AddFacebookButton(fb.Background, enumFacebookUIButton.ShowPermission, "Permission");

		fb.Loading = Stage(root, "FacebookLoading");
		AddLabel(fb.Loading.gameObject, "LoadingLabel", "Loading...", 300, 50);

		fb.AppScore = Stage(root, "FacebookAppScore");
		PanelAppScore scores = fb.AppScore.gameObject.AddComponent<PanelAppScore>();
		scores.inviteBtn = AddFacebookButton(fb.AppScore.gameObject, enumFacebookUIButton.Invite, "Invite");
		AddFacebookButton(fb.AppScore.gameObject, enumFacebookUIButton.CloseLeaderboard, "Close");
		GenerateLeaderboard board = NewObject<GenerateLeaderboard>(fb.AppScore.gameObject, "FacebookScores");
		board.gameObject.AddComponent<UIPanel>();
		board.background = AddSprite(board.gameObject, "ScoresBackground", null, "scores_background", 815, 560);
		board.grid = NewObject<UIGrid>(board.gameObject, "ScoresGrid");
		board.grid.cellWidth = 400;
		board.grid.cellHeight = 100;
		board.itemPrebab = LeaderboardRowPrefab();

		fb.Message = Stage(root, "FacebookMessage");
		PanelMessage message = fb.Message.gameObject.AddComponent<PanelMessage>();
		message.background = AddSprite(fb.Message.gameObject, "MessageBackground", null, "message_background", 800, 300);
		message.label = AddLabel(fb.Message.gameObject, "MessageLabel", "", 700, 200);
		message.pourcentX = 0.8f;
		AddFacebookButton(fb.Message.gameObject, enumFacebookUIButton.CloseMessage, "OK");

		fb.Permission = Stage(root, "FacebookPermission");
		PanelPermission permission = fb.Permission.gameObject.AddComponent<PanelPermission>();
		permission.background = AddSprite(fb.Permission.gameObject, "PermissionBackground", null, "message_background", 800, 300);
		permission.lblText = AddLabel(fb.Permission.gameObject, "PermissionLabel", "", 700, 200);
		permission.lblTxtBtn = AddFacebookButton(fb.Permission.gameObject, enumFacebookUIButton.BtnPermission, "");
		permission.pourcentX = 0.9f;
		AddFacebookButton(fb.Permission.gameObject, enumFacebookUIButton.ClosePermission, "Close");
	}

	static FacebookStage Stage(GameObject root, string name)
	{
		return Hidden(NewObject(root, name)).AddComponent<FacebookStage>();
	}

	/// <summary>A FacebookUIButton named "Facebook&lt;type&gt;" with its label; returns the label.</summary>
	static UILabel AddFacebookButton(GameObject parent, enumFacebookUIButton type, string text)
	{
		string n = type.ToString();
		UISprite button = AddButton(parent, "Facebook" + char.ToUpperInvariant(n[0]) + n.Substring(1), 200, 70);
		FacebookUIButton b = button.gameObject.AddComponent<FacebookUIButton>();
		b.type = type;
		b.label = AddLabel(button.gameObject, "Label", text, 180, 50);
		return b.label;
	}

	/// <summary>A friend's row of the Facebook scores (GenerateLeaderboard.itemPrebab).</summary>
	public static GameObject LeaderboardRowPrefab()
	{
		GameObject row = NewPrefab("LeaderboardRow");
		Sized(row.AddComponent<UIWidget>(), 400, 100);
		ItemLeaderboard item = row.AddComponent<ItemLeaderboard>();
		item.bgWhite = AddSprite(row, "BgWhite", null, "row_white", 400, 100);
		item.bgBlue = AddSprite(row, "BgBlue", null, "row_blue", 400, 100);
		item.number = AddLabel(row, "Number", "", 60, 40);
		item.name = AddLabel(row, "Name", "", 200, 40);
		item.score = AddLabel(row, "Score", "", 100, 40);
		item.picture = AddTexture(row, "Picture", 80, 80);
		item.defaultPicture = new Texture2D(80, 80);
		return row;
	}

	// ---- zalrivia (cross-promotion) ----

	static void NewZalrivia()
	{
		zalrivia z = NewObject<zalrivia>(null, "zalrivia");
		z.PackageName = PackageName;
		z.uiRootPrefab = ZalriviaScreenPrefab();
	}

	/// <summary>zalrivia's screen (zalrivia.uiRootPrefab): news list, more-games list, promo dialog.</summary>
	public static UIRootZALRIVIABase ZalriviaScreenPrefab()
	{
		GameObject root = NewPrefab("UIRootZALRIVIA");
		root.AddComponent<UIRoot>();
		root.AddComponent<UIPanel>().depth = 100;
		UIRootZALRIVIABase screen = root.AddComponent<UIRootZALRIVIABase>();
		// Its camera stays disabled: nothing is drawn here, and an enabled one would sit among
		// Camera.allCameras of the later scenes (MainScript indexes that array).
		screen.CameraRoot = NewObject(root, "ZalriviaCamera");
		screen.CameraRoot.AddComponent<Camera>().enabled = false;

		screen.NewsPanel = Hidden(NewObject(root, "ZalriviaNews"));
		screen.NewsGrid = NewObject<UIGrid>(screen.NewsPanel, "NewsGrid");
		screen.NewsGrid.cellHeight = 160;
		AddButton(screen.NewsPanel, "ZALRIVIANewsClose").gameObject.AddComponent<ZALRIVIAButton>();

		screen.MoreGamesPanel = Hidden(NewObject(root, "ZalriviaMoreGames"));
		screen.MoreGamesGrid = NewObject<UIGrid>(screen.MoreGamesPanel, "MoreGamesGrid");
		screen.MoreGamesGrid.cellHeight = 120;
		AddButton(screen.MoreGamesPanel, "ZALRIVIAMoreGamesClose").gameObject.AddComponent<ZALRIVIAButton>();

		screen.PromoDialog = Hidden(NewObject(root, "ZalriviaPromo"));
		screen.PromoTitle = AddLabel(screen.PromoDialog, "PromoTitle", "", 600, 60);
		screen.PromoDesc = AddLabel(screen.PromoDialog, "PromoDesc", "", 600, 200);
		screen.PromoIcon = AddTexture(screen.PromoDialog, "PromoIcon", 128, 128);
		AddButton(screen.PromoDialog, "ZALRIVIAPromoDownload").gameObject.AddComponent<ZALRIVIAButton>().download = true;
		AddButton(screen.PromoDialog, "ZALRIVIAPromoClose").gameObject.AddComponent<ZALRIVIAButton>();

		GameObject news = NewPrefab("ZalriviaNewsItem");
		ZALRIVIANewsItem newsItem = news.AddComponent<ZALRIVIANewsItem>();
		newsItem.title = AddLabel(news, "NewsTitle", "", 600, 50);
		newsItem.desc = AddLabel(news, "NewsDesc", "", 600, 100);
		newsItem.image = AddTexture(news, "NewsImage", 128, 128);
		MakeClickable(Sized(news.AddComponent<UIWidget>(), 700, 150));
		screen.NewsItemPrefab = newsItem;

		GameObject game = NewPrefab("ZalriviaMoreGameItem");
		ZALRIVIAMoreGameItem gameItem = game.AddComponent<ZALRIVIAMoreGameItem>();
		gameItem.title = AddLabel(game, "GameTitle", "", 500, 50);
		gameItem.icon = AddTexture(game, "GameIcon", 100, 100);
		MakeClickable(Sized(game.AddComponent<UIWidget>(), 700, 110));
		screen.MoreGameItemPrefab = gameItem;
		return screen;
	}
}
