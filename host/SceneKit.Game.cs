// Helpers for the Game and Tutorial scenes (host-game): their root and cameras, the in-game
// buttons, the toolbar, the popups (a Landscape and a Portrait panel each) and the tile prefab.
using System;
using System.Collections.Generic;
using UnityEngine;
using Btn = InGameGUIButton.enumButtonType;

public static partial class SceneKit
{
	/// <summary>"GameRoot": the UIRoot of the scene (scaled as NGUI scales it for the
	/// screen height) holding the cameras, created in depth order so that Camera.allCameras[2] is the
	/// effects camera that MainScript and ScriptTutorial keep on the main camera.</summary>
	public static GameObject NewGameRoot(float mainSize, out Camera main, out Camera ui)
	{
		GameObject root = NewUIRoot(null, "GameRoot");
		root.transform.localScale = Vector3.one * (2f / root.GetComponent<UIRoot>().activeHeight);
		AddCamera(root, "BackgroundCamera", false, 1f, -2f);
		main = AddCamera(root, "Main Camera", true, mainSize, -1f);
		AddCamera(root, "FXCamera", false, mainSize, 0f);
		ui = AddCamera(root, "UICamera", false, 1f, 1f);
		ui.gameObject.AddComponent<UICamera>();
		return root;
	}

	/// <summary>The season background (GameOrientationManager.background, which sets its anchors on
	/// the interface camera's view), behind the tiles, with a collider over the whole table so that
	/// a tap off the tiles selects it.</summary>
	public static UITexture AddTableBackground(GameObject root, Camera ui)
	{
		UITexture bg = AddTexture(root, "Background", 1280, 720);
		At(bg.gameObject, 0, 0, 500);
		bg.SetAnchor(ui.gameObject);
		bg.gameObject.AddComponent<BoxCollider>().size = new Vector3(10000, 10000, 1);
		return bg;
	}

	/// <summary>A button as the game's scenes have them: a sprite with a collider, an InGameGUIButton
	/// of that type and a ButtonAnim pressing it with a TweenScale.</summary>
	public static UISprite AddGameButton(GameObject parent, string name, Btn type, float x, float y, int width = 160, int height = 70, string res = null)
	{
		UISprite s = At(AddButton(parent, name, width, height, "button"), x, y);
		s.gameObject.AddComponent<InGameGUIButton>().buttonType = type;
		ButtonAnim anim = s.gameObject.AddComponent<ButtonAnim>();
		anim.tw_scales = new[] { AddTween<TweenScale>(s.gameObject, 0.2f) };
		if (res != null)
			AddTranslated(s.gameObject, name + "Label", res, 0, 0);
		return s;
	}

	/// <summary>A label showing the translated string res (TranslatedLabel).</summary>
	public static UILabel AddTranslated(GameObject parent, string name, string res, float x, float y)
	{
		UILabel l = At(AddLabel(parent, name), x, y);
		TranslatedLabel t = l.gameObject.AddComponent<TranslatedLabel>();
		t.labelRes = res;
		t.upperCase = true;
		return l;
	}

	/// <summary>A popup as MainScript/ScriptTutorial open them: a hidden object whose Landscape and
	/// Portrait children (listed in the orientation manager's UI sets) each carry a PopupAnim;
	/// fill(panel, 0 landscape | 1 portrait) builds one panel's contents.</summary>
	public static GameObject AddPopup(GameObject parent, string name, List<GameObject> landscapes, List<GameObject> portraits, out PopupAnim[] tweens, Action<GameObject, int> fill)
	{
		GameObject popup = NewObject(parent, name);
		tweens = new PopupAnim[2];
		for (int o = 0; o < 2; o++)
		{
			GameObject panel = NewObject(popup, o == 0 ? "Landscape" : "Portrait");
			AddSprite(panel, "Frame", null, "popup", o == 0 ? 700 : 600, o == 0 ? 500 : 800);
			tweens[o] = AddTween<PopupAnim>(panel, 1f);
			(o == 0 ? landscapes : portraits).Add(panel);
			fill(panel, o);
		}
		return Hidden(popup);
	}

	/// <summary>One orientation's toolbar: a child per button (in this order), each with a
	/// "&lt;type&gt;Background" sprite that is the button (collider, InGameGUIButton, TweenAnchor that
	/// GameOrientationManager slides, ButtonAnim) and, for the counted ones, a "&lt;type&gt;Count" label.</summary>
	public static GameObject AddToolbar(GameObject parent, string name, bool landscape, Dictionary<Btn, GameObject> buttons, Dictionary<Btn, UILabel> counts, params Btn[] types)
	{
		GameObject bar = NewObject(parent, name);
		for (int i = 0; i < types.Length; i++)
		{
			GameObject group = NewObject(bar, types[i].ToString());
			float x = landscape ? 560 : -270 + i * 110, y = landscape ? 300 - i * 105 : -560;
			UISprite bg = AddGameButton(group, types[i] + "Background", types[i], x, y, 100, 100);
			// the anchors TweenAnchor moves: top/bottom in landscape, left/right in portrait
			if (landscape) { bg.topAnchor.absolute = (int)y + 50; bg.bottomAnchor.absolute = (int)y - 50; }
			else { bg.leftAnchor.absolute = (int)x - 50; bg.rightAnchor.absolute = (int)x + 50; }
			TweenAnchor ta = AddTween<TweenAnchor>(bg.gameObject, 0.5f);
			ta.from = new int[2];
			ta.to = new int[2];
			AddSprite(group, types[i] + "Icon", null, types[i].ToString().ToLowerInvariant(), 60, 60);
			if (counts != null && (types[i] == Btn.AskHint || types[i] == Btn.AskShuffle || types[i] == Btn.GameBack))
				counts[types[i]] = At(AddLabel(group, types[i] + "Count", "3", 40, 30), x + 35, y - 35);
			buttons[types[i]] = bg.gameObject;
		}
		return bar;
	}

	/// <summary>The time and matches read-out of one orientation (GUIFeedback*).</summary>
	public static GameObject AddFeedback(GameObject parent, string name, bool landscape, out UILabel time, out UILabel matches)
	{
		GameObject fb = NewObject(parent, name);
		float x = landscape ? -560 : -250, y = landscape ? 320 : 580;
		AddTranslated(fb, "TimeCaption", "res_time_caption", x, y);
		time = At(AddLabel(fb, "TimeLabel", "00:00", 120, 40), x, y - 40);
		AddTranslated(fb, "MatchesCaption", "res_matches", -x, y);
		matches = At(AddLabel(fb, "MatchesLabel", "0", 120, 40), -x, y - 40);
		return fb;
	}

	/// <summary>The tile prefab: TileScript, a collider of one layout step (69 x 89 units) and an
	/// InGameGUIButton SelectTile; children Background (season backgrounds atlas), Sprite (the face,
	/// atlas set by the scripts) and Shadow.</summary>
	public static GameObject NewTilePrefab()
	{
		GameObject tile = NewPrefab("Tile");
		TileScript ts = tile.AddComponent<TileScript>();
		tile.AddComponent<BoxCollider>().size = new Vector3(69, 89, 1);
		tile.AddComponent<InGameGUIButton>().buttonType = Btn.SelectTile;
		// season backgrounds, as TileScript.SetBackground picks them: autumn 0-4, summer 5-9, winter 10-14, spring 15-19
		List<string> names = new List<string>();
		foreach (string season in new[] { "autumn_", "summer_", "winter_", "spring_" })
			names.AddRange(Names(season, 5));
		if (TileBackgrounds == null)
			TileBackgrounds = NewAtlas("TileBackgrounds", names);
		ts.background = AddSprite(tile, "Background", TileBackgrounds, names[0], 76, 96);
		ts.sprite = AddSprite(tile, "Sprite", null, null, 64, 84);
		ts.shadow = AddSprite(tile, "Shadow", null, "shadow", 80, 100).gameObject;
		At(ts.shadow, 4, -4, 1);
		return tile;
	}

	/// <summary>"FXManager" with its effects: touch and match bursts that go away by themselves, the
	/// hint glow (removed by the script) and one looping effect a season.</summary>
	public static FXManager AddFX(GameObject root)
	{
		FXManager fx = NewObject<FXManager>(root, "FXManager");
		fx.touchEffect = Effect(NewPrefab("TouchEffect"), 0.5f, true);
		fx.matchEffect = Effect(NewPrefab("MatchEffect"), 1f, true);
		fx.hintEffect = Effect(NewPrefab("HintEffect"), 1f, false);
		fx.hintEffect.GetComponent<ParticleSystem>().loop = true;
		fx.seasonEffects = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			fx.seasonEffects[i] = Hidden(Effect(NewObject(fx.gameObject, Seasons[i] + "Effect"), 5f, false));
			fx.seasonEffects[i].GetComponent<ParticleSystem>().loop = true;
		}
		return fx;
	}

	static GameObject Effect(GameObject go, float duration, bool selfDestruct)
	{
		ParticleSystem ps = go.AddComponent<ParticleSystem>();
		ps.duration = duration;
		ps.startLifetime = duration;
		if (selfDestruct)
			go.AddComponent<CFX_AutoDestructShuriken>();
		return go;
	}

	/// <summary>One orientation's settings screen (Home's and Game's), added to the SettingsScript's lists: a
	/// "TileStyle&lt;i&gt;" button a tile set, a "Season&lt;name&gt;" button a season (each with its
	/// "Highlight"), and the SoundToggle, MusicToggle and EffectsToggle.</summary>
	public static void AddSettings(GameObject panel, SettingsScript settings)
	{
		List<TileItem> tiles = new List<TileItem>(settings.tileItems);
		List<BackgroundSelectionner> seasons = new List<BackgroundSelectionner>(settings.backgroundItems);
		AddTranslated(panel, "TileStyleCaption", "res_tile_style", 0, 220);
		for (int i = 0; i < TileSets.Length; i++)
		{
			UISprite b = AddGameButton(panel, "TileStyle" + i, Btn.TileStyleSelect, -150 + i * 150, 150, 110, 110);
			TileItem item = b.gameObject.AddComponent<TileItem>();
			item.id = i;
			item.sprite = AddSprite(b.gameObject, "Preview", TileAtlases()[i], TileSets[i] + "_0", 60, 80);
			item.higlight = Hidden(AddSprite(b.gameObject, "Highlight", null, "highlight", 120, 120).gameObject);
			tiles.Add(item);
		}
		AddTranslated(panel, "BackgroundCaption", "res_background", 0, 70);
		for (int i = 0; i < Seasons.Length; i++)
		{
			UISprite b = AddGameButton(panel, "Season" + Seasons[i], Btn.SelectBackground, -225 + i * 150, 0, 110, 80);
			BackgroundSelectionner item = b.gameObject.AddComponent<BackgroundSelectionner>();
			item.season = (GlobalVariables.Season)i;
			item.background = Backgrounds()[i];
			item.Hightlight = Hidden(AddSprite(b.gameObject, "Highlight", null, "highlight", 120, 90).gameObject);
			seasons.Add(item);
		}
		settings.tileItems = tiles.ToArray();
		settings.backgroundItems = seasons.ToArray();
		settings.soundToggles = Append(settings.soundToggles, AddToggle(panel, "SoundToggle", "res_sound", -90));
		settings.musicToggles = Append(settings.musicToggles, AddToggle(panel, "MusicToggle", "res_music", -140));
		settings.effectsToggles = Append(settings.effectsToggles, AddToggle(panel, "EffectsToggle", "res_effects", -190));
	}

	/// <summary>A check box (UIToggle with its collider and check mark) and its caption.</summary>
	public static UIToggle AddToggle(GameObject parent, string name, string res, float y)
	{
		UISprite box = At(AddButton(parent, name, 60, 60, "checkbox"), -150, y);
		UIToggle t = box.gameObject.AddComponent<UIToggle>();
		t.activeSprite = AddSprite(box.gameObject, "Checkmark", null, "checkmark", 50, 50);
		AddTranslated(box.gameObject, name + "Caption", res, 200, 0);
		return t;
	}

	static T[] Append<T>(T[] list, T item)
	{
		List<T> l = new List<T>(list);
		l.Add(item);
		return l.ToArray();
	}

	static UIAtlas TileBackgrounds;
}
