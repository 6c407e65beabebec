// The Tutorial scene (build index 4): "GameRoot" holding ScriptTutorial and GameOrientationManager,
// the cameras (ResizeCamera on the main one), twelve tile places in two rows (pieces i and 11-i
// make the pairs ScriptTutorial deals), the toolbar (pause, back, hint, shuffle), the zoom/slide/
// dezoom guides, the instruction label and its arrow, and the pause and end popups.
using System.Collections.Generic;
using UnityEngine;
using Btn = InGameGUIButton.enumButtonType;

public static class TutorialScene
{
	public static void Build()
	{
		SceneKit.EnsureManagers();
		Camera main, ui;
		// NewGameRoot hands back the main and UI cameras through out parameters; the UI one
		// becomes ScriptTutorial's GUICamera and the main one gets ResizeCamera.
		GameObject root = SceneKit.NewGameRoot(0.8f, out main, out ui);
		ScriptTutorial st = root.AddComponent<ScriptTutorial>();
		GameOrientationManager om = root.AddComponent<GameOrientationManager>();
		main.gameObject.AddComponent<ResizeCamera>();
		st.GUICamera = ui;
		st.dragSpeed = 0.01f;
		st.zoomSpeed = 0.05f;

		om.background = SceneKit.AddTableBackground(root, ui);
		st.gameTable = SceneKit.NewObject(root, "GameTable");
		st.tilePrefab = SceneKit.NewTilePrefab();
		SceneKit.AddFX(root);
		// Columns are 69 apart from x = -172.5, so i = 0 sits at (-172.5, 45), i = 5 at (172.5,
		// 45), i = 6 at (-172.5, -44) and i = 11 at (172.5, -44), centring the six columns on x =
		// 0.
		st.coord = new Vector3[12];
		for (int i = 0; i < 12; i++)
			st.coord[i] = new Vector3(-172.5f + 69 * (i % 6), i < 6 ? 45 : -44, 0);

		// toolbar (no open/close: the tutorial shows it always) and read-outs
		var buttons = new Dictionary<Btn, GameObject>[] { new Dictionary<Btn, GameObject>(), new Dictionary<Btn, GameObject>() };
		GameObject[] bases = new GameObject[2], feedbacks = new GameObject[2];
		UILabel[] time = new UILabel[2], matches = new UILabel[2];
		// Index 0 is landscape and 1 is portrait in every array here; buttons[o] goes to
		// AddToolbar empty and is later indexed by GameBack, AskHint and AskShuffle, so those
		// types must stay in the list passed or the lookup throws.
		for (int o = 0; o < 2; o++)
		{
			string side = o == 0 ? "Landscape" : "Portrait";
			bases[o] = SceneKit.AddToolbar(root, "GUIBase" + side, o == 0, buttons[o], null, Btn.Pause, Btn.GameBack, Btn.AskHint, Btn.AskShuffle);
			feedbacks[o] = SceneKit.AddFeedback(root, "GUIFeedback" + side, o == 0, out time[o], out matches[o]);
		}
		// Only the portrait toolbar and read-outs go through SceneKit.Hidden; the landscape ones
		// are assigned as built.
		om.GUIBaseLandscape = bases[0]; om.GUIBasePortrait = SceneKit.Hidden(bases[1]);
		om.GUIFeedbackLandscape = feedbacks[0]; om.GUIFeedbackPortrait = SceneKit.Hidden(feedbacks[1]);
		st.timeLabels = time;
		st.matchsLabels = matches;
		// the arrow points at back (arrowIndex 3), hint (4) and shuffle (5)
		st.landscapeButton = new[] { buttons[0][Btn.GameBack], buttons[0][Btn.AskHint], buttons[0][Btn.AskShuffle] };
		// Same order as landscapeButton, so an index picks the same button in either orientation.
		st.portraitButton = new[] { buttons[1][Btn.GameBack], buttons[1][Btn.AskHint], buttons[1][Btn.AskShuffle] };

		// guides, instruction and arrow
		st.labelInstruc = SceneKit.At(SceneKit.AddLabel(root, "Instructions", "", 900, 60), 0, 250);
		// ZoomUI is the only guide not passed through Hidden.
		st.ZoomUI = Guide(root, "ZoomUI", "res_tuto_zoom");
		st.SlideUI = SceneKit.Hidden(Guide(root, "SlideUI", "res_tuto_slide"));
		st.DeZoomUI = SceneKit.Hidden(Guide(root, "DeZoomUI", "res_tuto_dezoom"));
		st.tw_Finger = SceneKit.AddTween<TweenPosition>(SceneKit.AddSprite(st.SlideUI, "Finger", null, "finger", 80, 100).gameObject, 1f, true);
		st.tw_Finger.style = UITweener.Style.Loop;
		UISprite slideArrow = SceneKit.AddSprite(st.SlideUI, "SlideArrow", null, "slide_arrow", 60, 40);
		st.tw_arrow = slideArrow.gameObject;
		// Each one-second loop widens the slide arrow from 20 to 150, whatever the 60 it was
		// created with.
		TweenWidth tw = SceneKit.AddTween<TweenWidth>(st.tw_arrow, 1f, true);
		tw.from = 20;
		tw.to = 150;
		tw.style = UITweener.Style.Loop;
		st.arrow = SceneKit.AddSprite(root, "Arrow", null, "arrow", 80, 80).gameObject;
		SceneKit.AddTween<TweenPosition>(st.arrow, 0.5f, true).style = UITweener.Style.PingPong;
		// Six entries per orientation; only the first two hold positions, the rest are zero, and
		// both arrays hold the same values.
		st.arrowCoordLandscape = new[] { new Vector3(-150, 130), new Vector3(150, -130), Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
		st.arrowCoordPortrait = new[] { new Vector3(-150, 130), new Vector3(150, -130), Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };

		// popups
		var land = new List<GameObject>();
		// Both popups are handed these same lists, and they become arrays only after the second
		// popup is built, so neither popup is left out.
		var port = new List<GameObject>();
		// The builder lambda uses only its panel p: a title at y 200 and three buttons 80 apart at
		// y 80, 0 and -80.
		st.pausedGUI = SceneKit.AddPopup(root, "PausedGUI", land, port, out st.TW_PauseScreen, (p, o) =>
		{
			SceneKit.AddTranslated(p, "Title", "res_pause", 0, 200);
			SceneKit.AddGameButton(p, "ResumeGame", Btn.ResumeGame, 0, 80, 300, 70, "res_resume");
			SceneKit.AddGameButton(p, "RestartGame", Btn.RestartGame, 0, 0, 300, 70, "res_restart");
			SceneKit.AddGameButton(p, "MainMenu", Btn.MainMenu, 0, -80, 300, 70, "res_main_menu");
		});
		st.finishedGUI = SceneKit.AddPopup(root, "FinishedGUI", land, port, out st.TW_EndScreen, (p, o) =>
		{
			SceneKit.AddTranslated(p, "Title", "res_tuto_end", 0, 150);
			SceneKit.AddGameButton(p, "OkTuto", Btn.OkTuto, 0, -100, 300, 70, "res_ok");
		});
		om.LandscapesGameUIs = land.ToArray();
		om.PortraitGameUIs = port.ToArray();
	}

	/// <summary>A guide panel: its instruction, translated.</summary>
	static GameObject Guide(GameObject root, string name, string res)
	{
		// The translated text sits 250 below the guide's origin.
		GameObject g = SceneKit.NewObject(root, name);
		SceneKit.AddTranslated(g, "Text", res, 0, -250);
		return g;
	}
}
