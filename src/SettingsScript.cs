using UnityEngine;

/// <summary>
/// The settings screen (on Home and GameRoot). Inspector: tileItems (the tile styles, TileItem.id =
/// index in GlobalVariables.tilesAtlas), backgroundItems (the seasons), the sound, music and effects
/// toggles (landscape and portrait copies), and background: the screen's backdrop that follows the
/// season where no GameOrientationManager sets it (Home).
/// </summary>
public class SettingsScript : MonoBehaviour
{
	public TileItem[] tileItems;
	public BackgroundSelectionner[] backgroundItems;
	public UIToggle[] soundToggles;
	public UIToggle[] musicToggles;
	public UIToggle[] effectsToggles;
	public UITexture background;

	public void InitHome()
	{
		Init();
	}

	public void InitGame()
	{
		Init();
	}

	//puts the screen in the preferences' state, then listens to the toggles
	void Init()
	{
		SetTileSelection();
		UpdateBackground();
		SetToggles(soundToggles, GlobalVariables.instance.PlaySound.val, "OnSoundChanged");
		SetToggles(musicToggles, GlobalVariables.instance.PlayMusic.val, "OnMusicChanged");
		SetToggles(effectsToggles, GlobalVariables.instance.UseEffects.val, "OnEffectsChanged");
	}

	void SetToggles(UIToggle[] toggles, bool state, string handler)
	{
		foreach(UIToggle t in toggles)
		{
			t.value = state;
			EventDelegate.Add(t.onChange, new EventDelegate(this, handler));
		}
	}

	//the other orientation's copy follows the one changed
	void Follow(UIToggle[] toggles)
	{
		foreach(UIToggle t in toggles)
			t.value = UIToggle.current.value;
	}

	void OnSoundChanged()
	{
		GlobalVariables.instance.PlaySound.val = UIToggle.current.value;
		Follow(soundToggles);
	}

	void OnMusicChanged()
	{
		GlobalVariables.instance.PlayMusic.val = UIToggle.current.value;
		Follow(musicToggles);
		SoundManager.Instance.playMusic(SoundManager.Instance.currentMusic);
	}

	void OnEffectsChanged()
	{
		GlobalVariables.instance.UseEffects.val = UIToggle.current.value;
		Follow(effectsToggles);
		if(FXManager.instance != null)
			FXManager.instance.SetEffects();
	}

	/// <summary>Highlights the current season's item and shows its background.</summary>
	public void UpdateBackground()
	{
		foreach(BackgroundSelectionner b in backgroundItems)
			b.Hightlight.SetActive(b.season == GlobalVariables.instance.season.val);
		if(background != null && GlobalVariables.instance.currentBackground != null)
			background.mainTexture = GlobalVariables.instance.currentBackground.GetComponent<UITexture>().mainTexture;
	}

	/// <summary>Highlights the item of the chosen tile style (GlobalVariables.tileAtlasIndex).</summary>
	public void SetTileSelection()
	{
		foreach(TileItem item in tileItems)
			item.higlight.SetActive(item.id == GlobalVariables.instance.tileAtlasIndex.val);
	}

	/// <summary>Highlights the chosen background item, in both orientations' copies, and shows its background.</summary>
	public void SetBackgroundSelection(GameObject selected)
	{
		GlobalVariables.Season season = selected.GetComponent<BackgroundSelectionner>().season;
		foreach(BackgroundSelectionner b in backgroundItems)
			b.Hightlight.SetActive(b.season == season);
		if(background != null)
			background.mainTexture = selected.GetComponent<BackgroundSelectionner>().background.GetComponent<UITexture>().mainTexture;
	}

	/// <summary>Every tile of the table takes a background of the new season.</summary>
	public void SetTilesBackground()
	{
		if(Application.loadedLevelName == GlobalEnums.enumScene.Game.ToString())
		{
			foreach(GameObject p in MainScript.pieces)
			{
				if(p != null)
					p.GetComponent<TileScript>().SetBackground();
			}
		}
		else
		{
			foreach(TileScript t in FindObjectsOfType<TileScript>())
				t.SetBackground();
		}
	}
}
