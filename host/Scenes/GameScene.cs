// The Game scene (build index 3): "GameRoot" holding MainScript, GameOrientationManager,
// ResizeCamera and SettingsScript, the cameras (the game camera and the tile table beside it), the tile prefab, the toolbar (landscape
// and portrait, hidden behind an open button), the time/matches read-out and the popups (pause,
// win, lost, ask hint/shuffle/back, no more matches, settings), wired as the inspector has them.
// Buttons are named after their InGameGUIButton type (click ResumeGame, click HintYes, ...); the
// toolbar's are "<type>Background" (click AskHintBackground).
using System.Collections.Generic;
using UnityEngine;
using Btn = InGameGUIButton.enumButtonType;

/// <summary>
/// Builds the Game scene in one pass: a root with the game's scripts, then the cameras and the
/// table, then one toolbar set per orientation, then the popups. It fills the fields of MainScript
/// and GameOrientationManager as each object is made. Orientation index 0 is landscape and 1 is
/// portrait in every per-orientation array built here. The popup builders gather their buttons and
/// labels into local lists and arrays through callbacks, and the fields are read from those only
/// after the matching AddPopup or Ask call returns. Ask shares one dictionary across calls, so
/// popups with the same key pool their "left" labels.
/// </summary>
public static class GameScene
{
	public static void Build()
	{
		SceneKit.EnsureManagers();
		Camera main, ui;
		GameObject root = SceneKit.NewGameRoot(1f, out main, out ui);
		MainScript ms = root.AddComponent<MainScript>();
		GameOrientationManager om = root.AddComponent<GameOrientationManager>();
		root.AddComponent<ResizeCamera>();
		SettingsScript settings = root.AddComponent<SettingsScript>();

		om.background = SceneKit.AddTableBackground(root, ui);
		// the table and the game camera keep their world size when GameRoot scales for another screen
		// height: MainScript takes the table's bounds once a deal and only zooms on an orientation change
		ms.gameTable = SceneKit.NewObject(null, "GameTable");
		// Copying the root's scale at build time gives the table the size GameRoot starts with.
		// Because the table has no parent, later changes to GameRoot's scale do not reach it.
		ms.gameTable.transform.localScale = root.transform.localScale;
		// Detaching the main camera also makes it a scene root. Unity's parent setter keeps its
		// world position, so it stays where NewGameRoot placed it.
		main.transform.parent = null;
		ms.removedContainer = SceneKit.NewObject(root, "RemovedContainer");
		ms.tilePrefab = SceneKit.NewTilePrefab();
		SceneKit.AddFX(root);

		// toolbar, its open buttons and the read-outs, one set per orientation
		var buttons = new Dictionary<Btn, GameObject>[] { new Dictionary<Btn, GameObject>(), new Dictionary<Btn, GameObject>() };
		var counts = new Dictionary<Btn, UILabel>[] { new Dictionary<Btn, UILabel>(), new Dictionary<Btn, UILabel>() };
		UILabel[] time = new UILabel[2], matches = new UILabel[2];
		GameObject[] bases = new GameObject[2], opens = new GameObject[2], feedbacks = new GameObject[2];
		// o selects the orientation: 0 builds the landscape set and 1 the portrait set. The two
		// dictionaries for o are passed to AddToolbar and later read by button type.
		for (int o = 0; o < 2; o++)
		{
			string side = o == 0 ? "Landscape" : "Portrait";
			bases[o] = SceneKit.Hidden(SceneKit.AddToolbar(root, "GUIBase" + side, o == 0, buttons[o], counts[o],
				Btn.CloseToolBar, Btn.Pause, Btn.AskHint, Btn.AskShuffle, Btn.GameBack, Btn.SwitchGray));
			opens[o] = SceneKit.NewObject(root, "GUIButton" + side);
			// The open button is 100 by 100, at (560, 300) in landscape and at (-270, -560) in
			// portrait.
			SceneKit.AddGameButton(opens[o], "OpenToolBar", Btn.OpenToolBar, o == 0 ? 560 : -270, o == 0 ? 300 : -560, 100, 100);
			feedbacks[o] = SceneKit.AddFeedback(root, "GUIFeedback" + side, o == 0, out time[o], out matches[o]);
		}
		// Both toolbars start hidden, but only the portrait open button and portrait read-out are
		// hidden, so the scene is saved in its landscape layout.
		om.GUIBaseLandscape = bases[0]; om.GUIBasePortrait = bases[1];
		om.GUIButtonLandscape = opens[0]; om.GUIButtonPortrait = SceneKit.Hidden(opens[1]);
		om.GUIFeedbackLandscape = feedbacks[0]; om.GUIFeedbackPortrait = SceneKit.Hidden(feedbacks[1]);
		om.adBanner = SceneKit.AddSprite(root, "AdBanner", null, "banner", 728, 90).gameObject;
		ms.timeLabels = time;
		ms.matcheLabels = matches;
		// Indexing the toolbar dictionaries throws KeyNotFoundException if AskHint, AskShuffle or
		// GameBack is missing for either side.
		ms.hintButton = new[] { buttons[0][Btn.AskHint], buttons[1][Btn.AskHint] };
		ms.shuffleButton = new[] { buttons[0][Btn.AskShuffle], buttons[1][Btn.AskShuffle] };
		ms.backButton = new[] { buttons[0][Btn.GameBack], buttons[1][Btn.GameBack] };
		ms.hintLabel = new[] { counts[0][Btn.AskHint], counts[1][Btn.AskHint] };
		ms.shuffleLabel = new[] { counts[0][Btn.AskShuffle], counts[1][Btn.AskShuffle] };
		ms.backLabel = new[] { counts[0][Btn.GameBack], counts[1][Btn.GameBack] };

		// popups
		var land = new List<GameObject>();
		var port = new List<GameObject>();
		var left = new Dictionary<string, List<UILabel>>();
		var pauseL = new List<UISprite>[] { new List<UISprite>(), new List<UISprite>() };
		var others = new GameObject[2];
		var win = new List<UILabel>[] { new List<UILabel>(), new List<UILabel>() };
		var stars = new UIToggle[2][];
		var starTweens = new TweenScale[2][];

		// The callback gets a side p and its orientation index o, which indexes pauseL, others,
		// win, stars and starTweens. The reads after each AddPopup assume both index 0 and index 1
		// were filled.
		ms.NGUIPause = SceneKit.AddPopup(root, "NGUIPause", land, port, out ms.TW_Pause, (p, o) =>
		{
			SceneKit.AddTranslated(p, "Title", "res_pause", 0, 200);
			Btn[] list = { Btn.ResumeGame, Btn.RestartGame, Btn.Settings, Btn.SelectFromGame, Btn.MainMenu, Btn.OtherGames, Btn.MoreGames };
			string[] res = { "res_resume", "res_restart", "res_settings", "res_select_table", "res_main_menu", "res_other_games", "res_more_games" };
			for (int i = 0; i < list.Length; i++)
			{
				// Buttons stack downward 80 apart from y 120, so i = 0 sits at 120 and i = 6 at
				// -360.
				UISprite b = SceneKit.AddGameButton(p, list[i].ToString(), list[i], 0, 120 - i * 80, 300, 70, res[i]);
				// ResumeGame through SelectFromGame (i 0 to 3) make up PauseBtnL and PauseBtnP,
				// and OtherGames (i = 5) fills others[o]. MainMenu (i = 4) and MoreGames (i = 6)
				// are kept in neither.
				if (i < 4)
					pauseL[o].Add(b);
				else if (i == 5)
					others[o] = b.gameObject;
			}
		});
		ms.PauseBtnL = pauseL[0].ToArray();
		ms.PauseBtnP = pauseL[1].ToArray();
		ms.OtherGamesBtn = others;

		ms.NGUIWin = SceneKit.AddPopup(root, "NGUIWin", land, port, out ms.TW_Won, (p, o) =>
		{
			SceneKit.AddTranslated(p, "Title", "res_you_win", 0, 200);
			stars[o] = new UIToggle[3];
			starTweens[o] = new TweenScale[3];
			for (int i = 0; i < 3; i++)
			{
				// The three stars sit at x -100, 0 and 100, y 120. Each gets a toggle and a
				// disabled 0.75 s scale tween from zero to full size.
				GameObject star = SceneKit.At(SceneKit.AddSprite(p, "Star" + i, null, "star", 80, 80).gameObject, -100 + i * 100, 120);
				stars[o][i] = star.AddComponent<UIToggle>();
				starTweens[o][i] = SceneKit.AddTween<TweenScale>(stars[o][i].gameObject, 0.75f);
				starTweens[o][i].from = Vector3.zero;
				starTweens[o][i].to = Vector3.one;
			}
			// WinTime is added before RecordTime, which is why index 0 and index 1 of win[o] are
			// read below as the win and record labels.
			win[o].Add(SceneKit.At(SceneKit.AddLabel(p, "WinTime"), 0, 40));
			win[o].Add(SceneKit.At(SceneKit.AddLabel(p, "RecordTime"), 0, -10));
			SceneKit.AddGameButton(p, "SelectFromGame", Btn.SelectFromGame, 0, -80, 300, 70, "res_select_table");
			SceneKit.AddGameButton(p, "RestartGame", Btn.RestartGame, 0, -160, 300, 70, "res_restart");
			SceneKit.AddGameButton(p, "MainMenu", Btn.MainMenu, 0, -240, 300, 70, "res_main_menu");
		});
		ms.winTimeLabels = new[] { win[0][0], win[1][0] };
		ms.recordTimeLabels = new[] { win[0][1], win[1][1] };
		ms.starsLandscape = stars[0]; ms.starsPortrait = stars[1];
		ms.tw_starLandscape = starTweens[0]; ms.tw_starPortrait = starTweens[1];

		ms.NGUILost = SceneKit.AddPopup(root, "NGUILost", land, port, out ms.TW_Lost, (p, o) =>
		{
			SceneKit.AddTranslated(p, "Title", "res_game_over", 0, 200);
			SceneKit.AddGameButton(p, "Retry", Btn.Retry, 0, 80, 300, 70, "res_retry");
			SceneKit.AddGameButton(p, "RestartGame", Btn.RestartGame, 0, 0, 300, 70, "res_restart");
			SceneKit.AddGameButton(p, "SelectFromGame", Btn.SelectFromGame, 0, -80, 300, 70, "res_select_table");
			SceneKit.AddGameButton(p, "MainMenu", Btn.MainMenu, 0, -160, 300, 70, "res_main_menu");
		});

		// NGUIAskNoMoreMatches reuses the "Shuffle" key, so LabelShuffleLeft holds the labels of
		// both the shuffle popup and the no-more-matches popup.
		ms.NGUIAskHint = Ask(root, "NGUIAskHint", "res_ask_hint", Btn.HintYes, Btn.HintNo, land, port, left, "Hint", out ms.TW_AskHint);
		ms.NGUIAskShuffle = Ask(root, "NGUIAskShuffle", "res_ask_shuffle", Btn.ShuffleYes, Btn.ShuffleNo, land, port, left, "Shuffle", out ms.TW_AskReshuffle);
		ms.NGUIAskBack = Ask(root, "NGUIAskBack", "res_ask_back", Btn.BackYes, Btn.BackNo, land, port, left, "Back", out ms.TW_AskBack);
		ms.NGUIAskNoMoreMatches = Ask(root, "NGUIAskNoMoreMatches", "res_no_more_matches", Btn.NoMoreMatchYes, Btn.NoMoreMatchNo, land, port, left, "Shuffle", out ms.TW_AskReshuffleNoMoreMatch);
		ms.LabelHintLefts = left["Hint"].ToArray();
		ms.LabelShuffleLeft = left["Shuffle"].ToArray();
		ms.LabelBackLefts = left["Back"].ToArray();

		ms.NGUISettings = SceneKit.AddPopup(root, "NGUISettings", land, port, out ms.TW_Settings, (p, o) =>
		{
			SceneKit.AddSettings(p, settings);
			SceneKit.AddGameButton(p, "CloseSettings", Btn.CloseSettings, 0, -260, 300, 70, "res_close");
		});

		// land and port are passed to every AddPopup call and are read only here, after the last
		// popup is built.
		om.LandscapesGameUIs = land.ToArray();
		om.PortraitGameUIs = port.ToArray();
	}

	/// <summary>An ask popup: title, the "N left" label (collected under key), yes and no.</summary>
	static GameObject Ask(GameObject root, string name, string res, Btn yes, Btn no, List<GameObject> land, List<GameObject> port, Dictionary<string, List<UILabel>> left, string key, out PopupAnim[] tw)
	{
		// This check lets a second popup with the same key append to the existing list instead of
		// replacing it. The labels themselves are added only when AddPopup runs the callback.
		if (!left.ContainsKey(key))
			left[key] = new List<UILabel>();
		return SceneKit.AddPopup(root, name, land, port, out tw, (p, o) =>
		{
			SceneKit.AddTranslated(p, "Title", res, 0, 150);
			// Each "N left" label starts empty, is 400 by 40 and sits at y 60.
			left[key].Add(SceneKit.At(SceneKit.AddLabel(p, key + "Left", "", 400, 40), 0, 60));
			SceneKit.AddGameButton(p, yes.ToString(), yes, -120, -100, 200, 70, "res_yes");
			SceneKit.AddGameButton(p, no.ToString(), no, 120, -100, 200, 70, "res_no");
		});
	}
}
