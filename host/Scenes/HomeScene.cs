// The Home scene: "Home" (MainHome, SettingsScript, GameOrientationManager) with its screens
// HomeUI, SelectTableUI, SettingsUI, GameCenterUI, GoogleGameCenterUI and QuitUI, each with a
// landscape and a portrait version; "ListTable" (TableList); the app-of-the-day button
// "NGUIButtonAppOfTheDayAndroid"; the table row prefab (MainHome.tableSelectionPrefab) and the
// bought toast. Clickable objects are named after their InGameGUIButton type ("Play", "Settings",
// "DifEasy", "SortStars", "MenuBack", "QuitYes", ...), plus "News" (zalrivia's news list); table
// rows after their table.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SceneKit;
using Btn = InGameGUIButton.enumButtonType;

/// <summary>
/// Builds the Home scene: a UIRoot carrying MainHome, SettingsScript and GameOrientationManager,
/// then two cameras, then each screen through its own Build method, and last the table list. Each
/// screen is a hidden "&lt;name&gt;UI" object with a landscape side and a portrait side made by
/// Sides, which appends them to the shared landscapes and portraits lists. After all builders run,
/// index k of MainHome.LandscapeUIs and index k of PortraitUIs are the same screen. Inside each
/// builder, loops over i fill two-element MainHome arrays, with index 0 for landscape and 1 for
/// portrait. The order of the builders matters, because ListTable reads the atlas that
/// BuildSelectTableUI stores.
/// </summary>
public static class HomeScene
{
	public static void Build()
	{
		EnsureManagers();
		GameObject home = NewUIRoot(null, "Home");
		MainHome main = home.AddComponent<MainHome>();
		SettingsScript settings = home.AddComponent<SettingsScript>();
		GameOrientationManager orientation = home.AddComponent<GameOrientationManager>();

		// The main camera draws at depth -1 and the UICamera at depth 0, so the interface is drawn
		// after the main camera's view, on top of it.
		AddCamera(home, "Main Camera", true, 1f, -1f);
		AddCamera(home, "UICamera", false, 1f, 0f).gameObject.AddComponent<UICamera>();
		orientation.background = AddTexture(home, "Background", 1280, 1280);

		List<GameObject> landscapes = new List<GameObject>();
		List<GameObject> portraits = new List<GameObject>();
		// The call order fixes the order of screens in LandscapeUIs and PortraitUIs: Home,
		// SelectTable, Settings, GameCenter, GoogleGameCenter, Quit.
		BuildHomeUI(home, main, landscapes, portraits);
		BuildSelectTableUI(home, main, landscapes, portraits);
		BuildSettingsUI(home, main, settings, landscapes, portraits);
		BuildGameCenterUIs(home, main, landscapes, portraits);
		BuildQuitUI(home, main, landscapes, portraits);
		main.LandscapeUIs = landscapes.ToArray();
		main.PortraitUIs = portraits.ToArray();

		main.pub_banner = Hidden(AddSprite(home, "AdBanner", null, "banner", 640, 100).gameObject);
		// The toast is a NewPrefab root, so it is kept out of the scene.
		main.boughtToast = BoughtToastPrefab();

		TableList list = NewObject<TableList>(null, "ListTable");
		// main.tableAtlas is set in BuildSelectTableUI, so this line must stay after that call.
		list.tableAtlas = main.tableAtlas;
		list.NewTablesName = NewTables();
	}

	/// <summary>The layouts shipped last are the new ones: the last two of the tables atlas.</summary>
	static string[] NewTables()
	{
		List<string> names = TableNames();
		List<string> news = new List<string>();
		// Starting at Max(0, Count - 2) takes the last two names. With 42 names that is indices 40
		// and 41; with one name only index 0; with none the result is empty. Replace removes every
		// ".mhx" in a name.
		for (int i = System.Math.Max(0, names.Count - 2); i < names.Count; i++)
			news.Add(names[i].Replace(".mhx", string.Empty));
		return news.ToArray();
	}

	/// <summary>A hidden screen "&lt;name&gt;UI" that fades in, with its "&lt;name&gt;LandscapeUI" and "&lt;name&gt;PortraitUI" sides; returns the sides.</summary>
	static GameObject[] NewScreen(GameObject home, string name, List<GameObject> landscapes, List<GameObject> portraits, out GameObject ui, out TweenAlpha[] tw)
	{
		// The screen is saved inactive and has its own panel. Its alpha tween runs from 0 to 1
		// over 0.25 s, starts disabled and is the single entry of tw.
		ui = Hidden(NewObject(home, name + "UI"));
		ui.AddComponent<UIPanel>();
		TweenAlpha alpha = AddTween<TweenAlpha>(ui, 0.25f);
		alpha.from = 0f;
		alpha.to = 1f;
		tw = new[] { alpha };
		return Sides(ui, name, landscapes, portraits);
	}

	/// <summary>A hidden popup "&lt;name&gt;UI" whose sides each open with a PopupAnim; returns the sides.</summary>
	static GameObject[] NewPopup(GameObject home, string name, List<GameObject> landscapes, List<GameObject> portraits, out GameObject ui, out PopupAnim[] tw)
	{
		// Popups get no panel of their own. Each side has its own disabled 0.3 s PopupAnim, so
		// tw[0] is the landscape animation and tw[1] the portrait one.
		ui = Hidden(NewObject(home, name + "UI"));
		GameObject[] sides = Sides(ui, name, landscapes, portraits);
		tw = new[] { AddTween<PopupAnim>(sides[0], 0.3f), AddTween<PopupAnim>(sides[1], 0.3f) };
		return sides;
	}

	static GameObject[] Sides(GameObject ui, string name, List<GameObject> landscapes, List<GameObject> portraits)
	{
		// Both sides are children of ui, and each is appended to its list before returning. They
		// come back in the order [landscape, portrait], which callers index as 0 and 1.
		GameObject l = NewObject(ui, name + "LandscapeUI");
		GameObject p = NewObject(ui, name + "PortraitUI");
		landscapes.Add(l);
		portraits.Add(p);
		return new[] { l, p };
	}

	// ---- Home ----

	static void BuildHomeUI(GameObject home, MainHome main, List<GameObject> landscapes, List<GameObject> portraits)
	{
		GameObject[] sides = NewScreen(home, "Home", landscapes, portraits, out main.HomeUI, out main.TW_Home);

		main.googleButton = new GameObject[2];
		main.gameCenterButton = new GameObject[2];
		main.MoreGamesBtn = new GameObject[2];
		main.OtherGamesBtn = new GameObject[2];
		main.removeAdsButtons = new GameObject[2];
		// Takes the first zalrivia among EngineHost.SceneObjects. One must exist before Build
		// runs, since First throws InvalidOperationException when none matches.
		zalrivia promo = EngineHost.SceneObjects.Select(o => o.GetComponent<zalrivia>()).First(z => z != null);
		for (int i = 0; i < 2; i++)
		{
			GameObject s = sides[i];
			AddTranslated(s, "Title", "app_name", 0, 250);
			AddGameButton(s, "Play", Btn.Play, 0, 80, 300, 100, "res_play");
			AddGameButton(s, "Settings", Btn.Settings, -200, -100, 120, 100, "res_settings");
			GameObject services = NewObject(s, "GameServices");
			// The Google Play button sits under its own "GameServices" child. The Game Center
			// button at the same spot (0, -100) is a direct child of the side.
			main.googleButton[i] = AddGameButton(services, "GooglePlayGameServices", Btn.GooglePlayGameServices, 0, -100, 120, 100).gameObject;
			main.gameCenterButton[i] = AddGameButton(s, "GameCenter", Btn.GameCenter, 0, -100, 120, 100).gameObject;
			main.MoreGamesBtn[i] = AddGameButton(s, "MoreGames", Btn.MoreGames, 200, -100, 120, 100, "res_more_games").gameObject;
			main.OtherGamesBtn[i] = AddGameButton(s, "OtherGames", Btn.OtherGames, 200, -220, 120, 100, "res_other_games").gameObject;
			main.removeAdsButtons[i] = AddGameButton(s, "RemoveAdd", Btn.RemoveAdd, -200, -220, 120, 100, "res_removeads").gameObject;
			// Share, Facebook and NewsLetter are built on both sides, but only the landscape ones
			// (i == 0) are stored in LeftBtn, RightBtn and newsletterButton.
			UISprite share = AddGameButton(s, "Share", Btn.Share, -500, -300, 100, 100);
			UISprite facebook = AddGameButton(s, "Facebook", Btn.Facebook, 500, -300, 100, 100);
			GameObject newsletter = AddGameButton(s, "NewsLetter", Btn.NewsLetter, 0, -300, 100, 100, "res_newsletter").gameObject;
			AddGameButton(s, "PrivacyPolicies", Btn.PrivacyPolicies, 0, -340, 200, 40, "res_privacy_policy");
			// zalrivia's news list (no InGameGUIButton type for it): the button calls zalrivia.showNews.
			UISprite news = At(AddButton(s, "News", 120, 100, "button"), 400, -220);
			AddTranslated(news.gameObject, "NewsLabel", "res_news", 0, 0);
			// The delegate names the method as a string, so it is resolved on promo by name rather
			// than checked at compile time.
			news.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(promo, "showNews"));
			if (i == 0)
			{
				main.LeftBtn = share;
				main.RightBtn = facebook;
				main.newsletterButton = newsletter;
			}
		}

		// The app-of-the-day panel belongs to HomeUI itself, not to a side, so one copy serves
		// both orientations. Its own alpha tween fades it from 0 to 1 over 0.25 s and starts
		// disabled.
		GameObject panel = NewObject(main.HomeUI, "AppOfTheDayPanel");
		panel.AddComponent<UIPanel>();
		TweenAlpha panelAlpha = AddTween<TweenAlpha>(panel, 0.25f);
		panelAlpha.from = 0f;
		panelAlpha.to = 1f;
		main.appofdayFrame = AddGameButton(panel, "AppOfTheDay", Btn.AppOfTheDay, 450, 200, 122, 122);
		// Disabling the sprite component turns off only the frame sprite; its object and its
		// collider stay active.
		main.appofdayFrame.enabled = false;
		main.appOfDay = main.appofdayFrame.gameObject;
		UITexture icon = AddTexture(main.appOfDay, "NGUIButtonAppOfTheDayAndroid", 96, 96);
		// AddTexture gave the icon a blank texture, and clearing it saves the icon with no texture
		// at all.
		icon.mainTexture = null;
		icon.gameObject.AddComponent<AppOfTheDay>();
		icon.gameObject.AddComponent<CheckAppOfDay>();
	}

	// ---- table selection ----

	static void BuildSelectTableUI(GameObject home, MainHome main, List<GameObject> landscapes, List<GameObject> portraits)
	{
		GameObject[] sides = NewScreen(home, "SelectTable", landscapes, portraits, out main.SelectTableUI, out main.TW_SelectTable);

		main.tableSelectionPrefab = TableRowPrefab();
		main.tableAtlas = TablesAtlas();
		main.alphabeticalButton = new SortingButtonAnchor[2];
		main.mostPlayedButton = new SortingButtonAnchor[2];
		main.randomButton = new SortingButtonAnchor[2];
		main.bestTimeButton = new SortingButtonAnchor[2];
		main.starsButton = new SortingButtonAnchor[2];
		main.lastPlayedButton = new SortingButtonAnchor[2];
		main.backButtons = new GameObject[2];
		main.backgroundScrollView = new UISprite[2];
		main.scrollviews = new ScrollViewEx[2];
		// Index i * 3 + k holds difficulty k of side i, so 0 to 2 are landscape and 3 to 5 are
		// portrait. They are copied into the L and P fields after the loop.
		GameObject[] difficulty = new GameObject[6];
		for (int i = 0; i < 2; i++)
		{
			GameObject s = sides[i];
			AddTranslated(s, "SelectTableTitle", "res_select_table", 0, 320);
			difficulty[i * 3] = DifficultyButton(s, "DifEasy", Btn.DifEasy, -300, "res_easy");
			difficulty[i * 3 + 1] = DifficultyButton(s, "DifNormal", Btn.DifNormal, 0, "res_medium");
			difficulty[i * 3 + 2] = DifficultyButton(s, "DifHard", Btn.DifHard, 300, "res_hard");

			main.alphabeticalButton[i] = SortButton(s, "SortAlphabetical", Btn.SortAlphabetical, 0, "res_sort_alphabetical");
			main.mostPlayedButton[i] = SortButton(s, "SortMostPlayed", Btn.SortMostPlayed, 1, "res_sort_most_played");
			main.randomButton[i] = SortButton(s, "SortRandom", Btn.SortRandom, 2, "res_sort_random");
			main.bestTimeButton[i] = SortButton(s, "SortBestTime", Btn.SortBestTime, 3, "res_sort_best_time");
			main.starsButton[i] = SortButton(s, "SortStars", Btn.SortStars, 4, "res_sort_stars");
			main.lastPlayedButton[i] = SortButton(s, "SortLastPlayed", Btn.SortLastPlayed, 5, "res_sort_last_played");

			main.backButtons[i] = AddGameButton(s, "MenuBack", Btn.MenuBack, -560, 320, 100, 80).gameObject;
			main.backgroundScrollView[i] = AddSprite(s, "ScrollBackground", null, "list_background", 1100, 480);

			GameObject view = At(NewObject(s, "TableScrollView"), 0, -80);
			view.AddComponent<UIPanel>();
			view.AddComponent<UIScrollView>();
			ScrollViewEx list = view.AddComponent<ScrollViewEx>();
			// A single column (maxPerLine 1) of cells 1100 wide and 90 high, so rows stack 90
			// apart.
			list.grid = NewObject<UIGrid>(view, "TableGrid");
			list.grid.cellWidth = 1100;
			list.grid.cellHeight = 90;
			list.grid.maxPerLine = 1;
			view.AddComponent<TableTween>().duration = 0.2f;
			main.scrollviews[i] = list;
		}
		main.EasyButtonL = difficulty[0];
		main.MediumButtonL = difficulty[1];
		main.HardButtonL = difficulty[2];
		main.EasyButtonP = difficulty[3];
		main.MediumButtonP = difficulty[4];
		main.HardButtonP = difficulty[5];
	}

	static GameObject DifficultyButton(GameObject parent, string name, Btn type, float x, string res)
	{
		// Each difficulty button is 280 by 90 at y 220, with x -300, 0 or 300 as the callers pass
		// it. Its anchor tween goes from {-10, 0} to {0, 10} over 0.2 s and starts disabled.
		UISprite s = AddGameButton(parent, name, type, x, 220, 280, 90, res);
		TweenAnchor t = AddTween<TweenAnchor>(s.gameObject, 0.2f);
		t.from = new int[] { -10, 0 };
		t.to = new int[] { 0, 10 };
		return s.gameObject;
	}

	static SortingButtonAnchor SortButton(GameObject parent, string name, Btn type, int index, string res)
	{
		// Six sort buttons are spaced 180 apart from x -450, so index 0 sits at -450 and index 5
		// at 450. Each is 170 wide, so its anchors span left to left + 170.
		UISprite s = AddGameButton(parent, name, type, -450 + index * 180, 130, 170, 70, res);
		int left = -450 + index * 180;
		s.leftAnchor.absolute = left;
		s.rightAnchor.absolute = left + 170;
		TweenAnchor t = AddTween<TweenAnchor>(s.gameObject, 0.2f);
		t.from = new int[2];
		t.to = new int[2];
		SortingButtonAnchor b = s.gameObject.AddComponent<SortingButtonAnchor>();
		// The anchor pairs are offsets from left. For index 2, left = -90 gives largeAnchors
		// {-110, 170}, leftAnchors {-110, 20} and rightAnchors {-20, 100}.
		b.largeAnchors = new[] { left - 20, left + 260 };
		b.leftAnchors = new[] { left - 20, left + 110 };
		b.rightAnchors = new[] { left + 70, left + 190 };
		b.w = 150;
		return b;
	}

	/// <summary>A table row: its name, best time, three stars, the table-of-the-day and new marks.</summary>
	static GameObject TableRowPrefab()
	{
		GameObject row = NewPrefab("TableSelection");
		// The row's own sprite is 1080 by 80 and its collider takes that size, so the whole row is
		// clickable.
		MakeClickable(Sized(row.AddComponent<UISprite>(), 1080, 80));
		TableSelection t = row.AddComponent<TableSelection>();
		t.nameLabel = At(AddLabel(row, "TableName", "", 300, 50), -350, 0);
		t.timeLabel = At(AddLabel(row, "BestTime", "", 150, 50), 0, 0);
		t.stars = new UISprite[3];
		for (int i = 0; i < 3; i++)
			t.stars[i] = At(AddSprite(row, "Star" + (i + 1), null, "icn_star_off", 40, 40), 150 + i * 45, 0);
		t.tableOfTheDayMark = At(AddSprite(row, "TableOfTheDay", null, "table_of_the_day", 200, 50).gameObject, 400, 0);
		AddTranslated(t.tableOfTheDayMark, "TableOfTheDayLabel", "res_table_of_the_day", 0, 0);
		t.newMark = At(AddSprite(row, "New", null, "new", 80, 50).gameObject, -500, 0);
		AddTranslated(t.newMark, "NewLabel", "res_new", 0, 0);
		return row;
	}

	// ---- settings ----

	static void BuildSettingsUI(GameObject home, MainHome main, SettingsScript settings, List<GameObject> landscapes, List<GameObject> portraits)
	{
		GameObject[] sides = NewScreen(home, "Settings", landscapes, portraits, out main.SettingsUI, out main.TW_Settings);
		main.settingsLabels = new GameObject[2];
		main.restoreButtons = new GameObject[2];
		main.facebookButtons = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject s = sides[i];
			main.settingsLabels[i] = AddTranslated(s, "SettingsTitle", "res_settings", 0, 320).gameObject;
			AddGameButton(s, "MenuBack", Btn.MenuBack, -560, 320, 100, 80);
			main.restoreButtons[i] = AddGameButton(s, "Restore", Btn.Restore, -200, -300, 200, 70, "res_restore").gameObject;
			main.facebookButtons[i] = AddGameButton(s, "DisconnectFacebook", Btn.DisconnectFacebook, 200, -300, 200, 70, "res_logout_facebook").gameObject;
			AddGameButton(s, "Tutorial", Btn.Tutorial, 0, -300, 200, 70, "res_tutorial");
		}
		// The settings background is a single texture under SettingsUI, shared by both sides.
		// AddSettings below runs once per side with the same SettingsScript.
		settings.background = AddTexture(main.SettingsUI, "SettingsBackground", 1280, 1280);
		foreach (GameObject s in sides)
			AddSettings(s, settings);
	}

	// ---- game services and quit ----

	static void BuildGameCenterUIs(GameObject home, MainHome main, List<GameObject> landscapes, List<GameObject> portraits)
	{
		// The Game Center popup has only a back button on each side.
		foreach (GameObject side in NewPopup(home, "GameCenter", landscapes, portraits, out main.GameCenterUI, out main.TW_GameCenter))
			AddGameButton(side, "MenuBack", Btn.MenuBack, -300, 200, 100, 80);

		GameObject[] g = NewPopup(home, "GoogleGameCenter", landscapes, portraits, out main.GoogleGameCenterUI, out main.TW_GoogleGameCenter);
		main.connectButtons = new GameObject[2];
		main.leaderboardButtons = new GameObject[2];
		main.achievementsButtons = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			AddSprite(g[i], "Frame", null, "popup", 700, 500);
			AddTranslated(g[i], "GameServicesTitle", "res_game_services", 0, 200);
			UISprite connect = AddGameButton(g[i], "GameCenterConnexion", Btn.GameCenterConnexion, 0, 80, 400, 80);
			// connectButtons holds the label inside the connect button, not the button itself.
			main.connectButtons[i] = AddLabel(connect.gameObject, "ConnectLabel", "", 380, 60).gameObject;
			main.leaderboardButtons[i] = AddGameButton(g[i], "GameCenterLeaderboard", Btn.GameCenterLeaderboard, 0, -30, 400, 80, "res_leaderboards").gameObject;
			main.achievementsButtons[i] = AddGameButton(g[i], "GameCenterAchievements", Btn.GameCenterAchievements, 0, -140, 400, 80, "res_achievements").gameObject;
			AddGameButton(g[i], "MenuBack", Btn.MenuBack, -300, 200, 100, 80);
		}
	}

	static void BuildQuitUI(GameObject home, MainHome main, List<GameObject> landscapes, List<GameObject> portraits)
	{
		GameObject[] q = NewPopup(home, "Quit", landscapes, portraits, out main.QuitUI, out main.TW_QuitScreen);
		main.QuitBtnL = new GameObject[2];
		main.QuitBtnP = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			AddSprite(q[i], "Frame", null, "popup", 600, 400);
			AddTranslated(q[i], "QuitText", "res_quit_confirm", 0, 80);
			// buttons refers to the MainHome array itself, so the writes below fill QuitBtnL for i
			// = 0 and QuitBtnP for i = 1. Yes goes at index 0 and no at index 1.
			GameObject[] buttons = i == 0 ? main.QuitBtnL : main.QuitBtnP;
			buttons[0] = AddGameButton(q[i], "QuitYes", Btn.QuitYes, -120, -100, 200, 80, "res_yes").gameObject;
			buttons[1] = AddGameButton(q[i], "QuitNo", Btn.QuitNo, 120, -100, 200, 80, "res_no").gameObject;
		}
	}

	/// <summary>The "ads removed" toast (MainHome.boughtToast), shown under the main camera after a purchase.</summary>
	static GameObject BoughtToastPrefab()
	{
		GameObject toast = NewPrefab("BoughtToast");
		AddSprite(toast, "ToastBackground", null, "toast", 600, 100);
		AddTranslated(toast, "ToastLabel", "res_removeads", 0, 0);
		return toast;
	}
}
