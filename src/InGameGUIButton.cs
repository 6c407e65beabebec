/*
 * Drives one menu or in-game button whose inspector-set buttonType picks the action. OnPress
 * applies tile style, background, difficulty and sort choices as soon as the press starts. OnClick
 * first plays a feedback sound through SoundToPlay, then calls into the Home scene's MainHome, the
 * GameRoot's MainScript or ScriptTutorial, or the plugins, depending on the loaded scene. Buttons
 * that leave the app or open outside content go through waitForSound. It delays their action until
 * the select sound has played and blocks further clicks meanwhile.
 */
using UnityEngine;
using System.Collections;

public class InGameGUIButton : MonoBehaviour
{
	
	/// <summary>
	/// Values count up by position from None = 0, so inserting a member shifts every later number.
	/// Unity stores serialized enum fields as integers, so buttons already set up in scenes would
	/// then point at a different action.
	/// </summary>
	public enum enumButtonType{
		None=0,
		Play,
		MoreGames,
		Settings,
		TableSelection,
		GameCenterConnexion,
		GameCenterLeaderboard,
		GameCenterAchievements,
		MenuBack,
		Tutorial,
		SetBackgroundLeft,
		SetBackgroundRight,
		SelectTile,
		OpenToolBar,
		CloseToolBar,
		AskHint,
		HintYes,
		HintNo,
		AskShuffle,
		ShuffleYes,
		ShuffleNo,
		NoMoreMatchYes,
		NoMoreMatchNo,
		GameBack,
		SwitchGray,
		Pause,
		ResumeGame,
		RestartGame,
		MainMenu,
		RateGame,
		AppOfTheDay,
		GameCenter,
		DifEasy,
		DifNormal,
		DifHard,
		SortBestTime,
		SortStars,
		SortAlphabetical,
		SortRandom,
		SortMostPlayed,
		GooglePlayGameServices,
		Share,
		Facebook,
		NewsLetter,
		QuitYes,
		QuitNo,
		TileStyleSelect,
		PrivacyPolicies,
		Restore,
		SelectBackground,
		CloseSettings,
		OtherGames,
		RemoveAdd,
		BackYes,
		BackNo,
		SortLastPlayed,
		DisconnectFacebook,
		Retry,
		OkTuto,
		SelectFromGame,
		WP8Mahjong2,
	};

	/// <summary>
	/// Set per button in the inspector. The default None plays the generic click sound and does
	/// nothing else in OnClick.
	/// </summary>
	public enumButtonType buttonType=enumButtonType.None;
	
	void Start () {
		
	}

	/// <summary>
	/// Chooses the feedback sound from buttonType before OnClick runs the action. SelectTile and
	/// TableSelection stay silent.
	/// </summary>
	void SoundToPlay()
	{
		switch(buttonType) 
		{ 
			case enumButtonType.Play: 
			// Play sounds only when the first-tutorial flag is off and the home animation is not
			// running. The break applies in every case.
			if(!GlobalVariables.instance.firstTuto.val && !GameObject.Find("Home").GetComponent<MainHome>().playingAnim)
				SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuStart); 
				break; 
			case enumButtonType.MenuBack: 
				SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuBack); 
				break; 
			case enumButtonType.SelectTile: 
				break; 
			case enumButtonType.TableSelection: 
				break; 
			case enumButtonType.DifEasy:
			case enumButtonType.DifNormal:
			case enumButtonType.DifHard:
				SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuOnglet); 
				break;
			case enumButtonType.SortAlphabetical:
				SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuOnglet); 
				break;
			case enumButtonType.SortBestTime:
				SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuOnglet); 
				break;
			case enumButtonType.SortMostPlayed:
				SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuOnglet); 
				break;
			case enumButtonType.SortRandom:
				SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuOnglet); 
				break;
			case enumButtonType.SortStars:
				SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuOnglet); 
				break;
			case enumButtonType.SortLastPlayed:
				SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuOnglet); 
				break;
			case enumButtonType.OpenToolBar: 
				SoundManager.Instance.playSound(GlobalEnums.enumSound.OpenUI); 
				break; 
		
			case enumButtonType.CloseToolBar:
				SoundManager.Instance.playSound(GlobalEnums.enumSound.OpenUI); 
				break; 
			// This case also opens an external page and sends a tracking event. It acts from
			// SoundToPlay, because OnClick has no case for this type.
			case enumButtonType.WP8Mahjong2:
				Application.OpenURL("http://windowsphone.com/s?appId=be55f451-2379-4f9b-b4b3-42f3b677ec72");
				PluginScript.Instance.track("Home/WP8Mahjong2Button");
				break;
			// Every other type, None included, plays the generic click, except on the Home scene
			// while its animation is playing.
			default:  
				if(Application.loadedLevelName.Equals(GlobalEnums.enumScene.Home.ToString()) && GameObject.Find("Home").GetComponent<MainHome>().playingAnim)
					break;
				SoundManager.Instance.playSound(GlobalEnums.enumSound.MenuClic); 
				break; 
		} 
	}

	/// <summary>
	/// Acts only on the press-down edge (isPressed true), so these choices apply before release;
	/// OnClick for the same button still plays its sound afterwards.
	/// </summary>
	void OnPress(bool isPressed)
	{
		if(!isPressed)
			return;

		switch(buttonType)
		{
		// Stores the atlas index from the attached TileItem, then refreshes the selection marks.
		// In the game the board atlas is also reapplied, so tiles change at once.
		case enumButtonType.TileStyleSelect:
			GlobalVariables.instance.tileAtlasIndex.val = GetComponent<TileItem>().id;
			if(Application.loadedLevelName.Equals("Home") || Application.loadedLevelName.Equals(GlobalEnums.enumScene.SplashScreen.ToString()))
				GameObject.Find("Home").GetComponent<SettingsScript>().SetTileSelection();
			else
			{
				GameObject.Find("GameRoot").GetComponent<SettingsScript>().SetTileSelection();
				GameObject.Find("GameRoot").GetComponent<MainScript>().SetAtlas();
			}
			break;
		// Outside Home and SplashScreen the GameRoot takes the new background right away. The
		// tiles background, layout background, effects and ambient music are all refreshed.
		case enumButtonType.SelectBackground:
			GlobalVariables.instance.currentBackground = GetComponent<BackgroundSelectionner>().background;
			GlobalVariables.instance.season.val = GetComponent<BackgroundSelectionner>().season;
			if(Application.loadedLevelName.Equals("Home") || Application.loadedLevelName.Equals(GlobalEnums.enumScene.SplashScreen.ToString()))
				GameObject.Find("Home").GetComponent<SettingsScript>().SetBackgroundSelection(gameObject);
			else
			{
				GameObject.Find("GameRoot").GetComponent<SettingsScript>().SetBackgroundSelection(gameObject);
				GameObject.Find("GameRoot").GetComponent<SettingsScript>().SetTilesBackground();
				GameObject.Find("GameRoot").GetComponent<GameOrientationManager>().setBackground();
				FXManager.instance.SetEffects();
				SoundManager.Instance.changeMusic(GlobalEnums.enumMusic.GameAmbiant, 0.4f);
			}
			break;
		// The difficulty and sort tabs each send a tracking event, then call the matching MainHome
		// method on the Home object.
		case enumButtonType.DifEasy:
			PluginScript.Instance.track("Home/Easy");
			GameObject.Find("Home").GetComponent<MainHome>().SetToEasy();
			break;
		case enumButtonType.DifHard:
			PluginScript.Instance.track("Home/Hard");
			GameObject.Find("Home").GetComponent<MainHome>().SetToHard();
			break;
		case enumButtonType.DifNormal:
			PluginScript.Instance.track("Home/Normal");
			GameObject.Find("Home").GetComponent<MainHome>().SetToMedium();
			break;
		case enumButtonType.SortBestTime:
			PluginScript.Instance.track("Home/Sort_BestTime");
			GameObject.Find("Home").GetComponent<MainHome>().SortBestScore();
			break;

		case enumButtonType.SortStars:
			PluginScript.Instance.track("Home/Sort_Stars");
			GameObject.Find("Home").GetComponent<MainHome>().SortStars();
			break;
		case enumButtonType.SortAlphabetical:
			PluginScript.Instance.track("Home/Sort_Alphabetical");
			GameObject.Find("Home").GetComponent<MainHome>().SortAlphabetical();
			break;
			
		case enumButtonType.SortRandom:
			PluginScript.Instance.track("Home/Sort_Random");
			GameObject.Find("Home").GetComponent<MainHome>().SortRandom();
			break;
			
		case enumButtonType.SortMostPlayed:
			PluginScript.Instance.track("Home/Sort_MostPlay");
			GameObject.Find("Home").GetComponent<MainHome>().SortMostPlayed();
			break;

		case enumButtonType.SortLastPlayed:
			PluginScript.Instance.track("Home/Sort_LastPlayed");
			GameObject.Find("Home").GetComponent<MainHome>().SortLastPlayed();
			break;
		}
	}

	/// <summary>
	/// Ignores clicks while a waitForSound delay is pending, so a second tap cannot queue another
	/// deferred action. The sound is picked before the switch, so it plays even when a case then
	/// bails out.
	/// </summary>
	void OnClick()
	{
		if(waiting_for_sound)
			return;

		SoundToPlay();
		
		switch(buttonType) 
		{
			// PlayButton is skipped while the home animation runs, which matches the check
			// SoundToPlay applies to its sound.
			case enumButtonType.Play:  
			MainHome script = GameObject.Find("Home").GetComponent<MainHome>();
			if(!script.playingAnim)
				script.PlayButton(); 
			break;
			
			// MoreGames, Share, Facebook, NewsLetter, AppOfTheDay, PrivacyPolicies and OtherGames
			// hand their real action to waitForSound. Only tracking and achievements happen at
			// click time.
			case enumButtonType.MoreGames:
				PluginScript.Instance.track("Home/MoreGames");
				StartCoroutine(waitForSound());
				AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.MoreGames, 1);
				break;
			
			case enumButtonType.Share:
				StartCoroutine(waitForSound());
				break;
			case enumButtonType.Facebook:
				StartCoroutine(waitForSound());
				break;
				
			case enumButtonType.NewsLetter:
				StartCoroutine(waitForSound());
				break;
			
			// On Home or SplashScreen, settings open through MainHome unless its animation runs.
			// In the game they open through MainScript unless either TW_Pause entry is active and
			// enabled.
			case enumButtonType.Settings:  
				PluginScript.Instance.track("Home/Settings");
				if(Application.loadedLevelName.Equals(GlobalEnums.enumScene.Home.ToString()) || Application.loadedLevelName.Equals(GlobalEnums.enumScene.SplashScreen.ToString()))
				{
				MainHome home = GameObject.Find("Home").GetComponent<MainHome>();
				if(!home.playingAnim)
				home.SettingsButton();
				}
				else//GameScene
				{
				GameObject go = GameObject.Find ("GameRoot");
				//Testes si pause
				if(go.GetComponent<MainScript>().TW_Pause[0].isActiveAndEnabled || go.GetComponent<MainScript>().TW_Pause[1].isActiveAndEnabled)
				break;

				go.GetComponent<MainScript>().OpenSettingsUI();
				}
				break;
					
			// Toggles sign-in: it signs in when signed out. Otherwise it signs out and runs
			// MainHome's WaitForUnlog as a coroutine on this component.
			case enumButtonType.GameCenterConnexion:  
				PluginScript.Instance.track("Home/GameCenter");
				if(!AndroidPlugin.GameServices.isSignedIn()) {
					AndroidPlugin.GameServices.signIn();
				} else {
					AndroidPlugin.GameServices.signOut();
					StartCoroutine(GameObject.Find ("Home").GetComponent<MainHome>().WaitForUnlog());
				}
				break;
					
			// When signed out, the click only starts sign-in, so the leaderboard (and the
			// achievements below) needs another click afterwards.
			case enumButtonType.GameCenterLeaderboard:  
				PluginScript.Instance.track("Home/Leaderboard");
				if(!AndroidPlugin.GameServices.isSignedIn())
					AndroidPlugin.GameServices.signIn();
				else
					PluginScript.Instance.showLeaderboards();
				break;
					
			case enumButtonType.GameCenterAchievements:  
				PluginScript.Instance.track("Home/Achivements");
				if(!AndroidPlugin.GameServices.isSignedIn())
					AndroidPlugin.GameServices.signIn();
				else
			PluginScript.Instance.showAchievements();
				break;

			case enumButtonType.MenuBack: 
				GameObject.Find ("Home").GetComponent<MainHome>().BackButton();
				break;
					
			// The target scene goes into currentLoadingScene before the Loading scene is loaded.
			// MainMenu, OkTuto and SelectFromGame use the same order.
			case enumButtonType.Tutorial:  
				GlobalVariables.instance.currentLoadingScene = GlobalEnums.enumScene.Tutorial.ToString();
				SoundManager.Instance.changeMusic(GlobalEnums.enumMusic.GameAmbiant, 0.4f);
				Application.LoadLevel(GlobalEnums.enumScene.Loading.ToString());
				break;
					
			// Tile clicks go to MainScript in the Game scene and to ScriptTutorial in any other
			// scene, so the tutorial board uses this same button type.
			case enumButtonType.SelectTile:
				if (Application.loadedLevelName == GlobalEnums.enumScene.Game.ToString())
					GameObject.Find ("GameRoot").GetComponent<MainScript>().ProcessClick(gameObject);
				else
					GameObject.Find ("GameRoot").GetComponent<ScriptTutorial>().ProcessClick(gameObject);
				break;
					
			// OpenToolBar and CloseToolBar do nothing while MainScript reports another UI as open.
			case enumButtonType.OpenToolBar: 
				if(GameObject.Find ("GameRoot").GetComponent<MainScript>().otherUIOpen)
					break;
				GameObject.Find ("GameRoot").GetComponent<GameOrientationManager>().ShowGUI();
				break;
					
			case enumButtonType.CloseToolBar: 
				if(GameObject.Find ("GameRoot").GetComponent<MainScript>().otherUIOpen)
					break;
				GameObject.Find ("GameRoot").GetComponent<GameOrientationManager>().HideGUI();
				break;
					
			// AskHint, AskShuffle, GameBack, Pause, ResumeGame and RestartGame split the same way:
			// MainScript in Game, ScriptTutorial elsewhere. The Yes/No confirmations call
			// MainScript only.
			case enumButtonType.AskHint: 
				PluginScript.Instance.track("Game/Hint");
				if(Application.loadedLevelName == GlobalEnums.enumScene.Game.ToString())
					GameObject.Find ("GameRoot").GetComponent<MainScript>().askHint();
				else
					GameObject.Find("GameRoot").GetComponent<ScriptTutorial>().DisplayHint();
				break;
					
			case enumButtonType.HintYes: 
				PluginScript.Instance.track("Game/HintYes");
				GameObject.Find ("GameRoot").GetComponent<MainScript>().validAskHint();
				break;
			
			case enumButtonType.HintNo:
				PluginScript.Instance.track("Game/HintNo");
				GameObject.Find ("GameRoot").GetComponent<MainScript>().cancelAskHint();	
				break;
					
			case enumButtonType.AskShuffle: 
				PluginScript.Instance.track("Game/Shuffle");
				if(Application.loadedLevelName == "Game")
					GameObject.Find ("GameRoot").GetComponent<MainScript>().askReShuffle();
				else
					GameObject.Find ("GameRoot").GetComponent<ScriptTutorial>().Reshuffle();
				break;
			
			case enumButtonType.ShuffleYes: 
				PluginScript.Instance.track("Game/ShuffleYes");
				GameObject.Find ("GameRoot").GetComponent<MainScript>().validReShuffle();
				break;

			case enumButtonType.ShuffleNo: 
				PluginScript.Instance.track("Game/ShuffleNo");
				GameObject.Find ("GameRoot").GetComponent<MainScript>().cancelReShuffle();
				break;
					
			// Accepting the no-more-matches prompt runs the same validReShuffle as ShuffleYes.
			case enumButtonType.NoMoreMatchYes:
				PluginScript.Instance.track("Game/NoMoreMatchYes");
				GameObject.Find ("GameRoot").GetComponent<MainScript>().validReShuffle();
				break;
			
			case enumButtonType.NoMoreMatchNo:			
				PluginScript.Instance.track("Game/NoMoreMatchNo");
				GameObject.Find ("GameRoot").GetComponent<MainScript>().CancelNoMoreMatchs();
				break;
					
			case enumButtonType.GameBack: 
				PluginScript.Instance.track("Game/Back");
				if(Application.loadedLevelName == "Game")
					GameObject.Find ("GameRoot").GetComponent<MainScript>().askBack();
				else
					GameObject.Find ("GameRoot").GetComponent<ScriptTutorial>().BackTiles();
				break;
			
			case enumButtonType.BackYes: 
				PluginScript.Instance.track("Game/BackYes");
				GameObject.Find ("GameRoot").GetComponent<MainScript>().BackTiles();
				break;
			
			case enumButtonType.BackNo:
				PluginScript.Instance.track("Game/BackNo");
				GameObject.Find ("GameRoot").GetComponent<MainScript>().cancelAskBack();
				break;
					
			case enumButtonType.SwitchGray: 
				PluginScript.Instance.track("Game/SwitchGray");
				GameObject.Find("GameRoot").GetComponent<MainScript>().SwitchGray();
				break;
			
			case enumButtonType.CloseSettings:
				GameObject.Find ("GameRoot").GetComponent<MainScript>().CloseSettings();
				break;
					
			case enumButtonType.Pause:	
				PluginScript.Instance.track("Game/Pause");

				if(Application.loadedLevelName == "Game")
					GameObject.Find ("GameRoot").GetComponent<MainScript>().Pausing();
				else
					GameObject.Find("GameRoot").GetComponent<ScriptTutorial>().DisplayPause();
				
				break;
					
			case enumButtonType.ResumeGame:
				if(Application.loadedLevelName == "Game")
					GameObject.Find ("GameRoot").GetComponent<MainScript>().unPause();
				else
					GameObject.Find("GameRoot").GetComponent<ScriptTutorial>().Unpause();
				break;
			
			// The tracking path joins table name, sorting preference, table position and
			// difficulty, as
			// "Layout/<TableName>/<sortingPref>/<TablePosition>/<difficulty>/Restart". Retry,
			// MainMenu and SelectFromGame build it the same way with their own last segment.
			case enumButtonType.RestartGame:
				if(Application.loadedLevelName == "Game") {
					string track = "Layout/" + GlobalVariables.instance.TableName + "/" + GlobalVariables.instance.sortingPref.val.ToString() + "/"
						+ GlobalVariables.instance.TablePosition + "/" + GlobalVariables.instance.currentDifficulty.val.ToString() + "/Restart";
					PluginScript.Instance.track(track);
					GameObject.Find ("GameRoot").GetComponent<MainScript>().NewGame();
				}	
				else
				GameObject.Find ("GameRoot").GetComponent<ScriptTutorial>().NewGame();
				
				break;

			// In Game the click is dropped while a pause entry is active; the break leaves the
			// switch before tracking or loading. From Tutorial the event is "Tutorial/Quit", and
			// from any other scene an empty string is tracked.
			case enumButtonType.MainMenu:
				string track1 = "";
				if(Application.loadedLevelName == "Game") {
					GameObject go = GameObject.Find ("GameRoot");
					//Testes si pause
					if(go.GetComponent<MainScript>().TW_Pause[0].isActiveAndEnabled || 
						go.GetComponent<MainScript>().TW_Pause[1].isActiveAndEnabled)
						break;
					track1 = "Layout/" + GlobalVariables.instance.TableName + "/" + GlobalVariables.instance.sortingPref.val.ToString() + "/"
						+ GlobalVariables.instance.TablePosition + "/" + GlobalVariables.instance.currentDifficulty.val.ToString() + "/Quit";
				} else if(Application.loadedLevelName == "Tutorial") {
					track1 = "Tutorial/Quit";
				}
				PluginScript.Instance.track(track1);
				GlobalVariables.instance.currentLoadingScene = GlobalEnums.enumScene.Home.ToString();
				Application.LoadLevel(GlobalEnums.enumScene.Loading.ToString());
				break;
			
			case enumButtonType.RateGame:
				break;
			
			case enumButtonType.AppOfTheDay:
				StartCoroutine(waitForSound());
				break;
			
			case enumButtonType.GameCenter:
				GameObject.Find ("Home").GetComponent<MainHome>().DisplayGameCenter();
				break;
					
			case enumButtonType.GooglePlayGameServices:  
				PluginScript.Instance.track("Home/GoogleGameServices");
				GameObject.Find ("Home").GetComponent<MainHome>().DisplayGoogleGameCenter();
				break;
			case enumButtonType.QuitYes: 
				PluginScript.Instance.track("Home/QuitYes");
				GameObject.Find("Home").GetComponent<MainHome>().ConfirmExit();
				break;
			
			case enumButtonType.QuitNo:
				PluginScript.Instance.track("Home/QuitNO");
				GameObject.Find("Home").GetComponent<MainHome>().CancelExit();
				break;
			
			case enumButtonType.PrivacyPolicies:			
				StartCoroutine(waitForSound());
				break;

			case enumButtonType.Restore:
				PluginScript.Instance.track("Home/Restore");
				PluginScript.Instance.restorePurchases();
				break;

			// Offers the first entry of PluginScript.listInApp. InAppManager.OnInApp recognises
			// only one identifier, so the purchase takes effect only if that entry carries it.
			case enumButtonType.RemoveAdd:
				PluginScript.Instance.track("Home/RemoveAdd");
				PluginScript.Instance.showBuyFeature(PluginScript.Instance.listInApp[0].identifier, TextManager.translate["res_removeads"], TextManager.translate["in_app_description"]);
				break;

			case enumButtonType.OtherGames:
				if (Application.loadedLevelName == "Game") {
					GameObject go = GameObject.Find ("GameRoot");
					//Testes si pause
					if(go.GetComponent<MainScript>().TW_Pause[0].isActiveAndEnabled || 
						go.GetComponent<MainScript>().TW_Pause[1].isActiveAndEnabled)
						break;
				}
				PluginScript.Instance.track("Home/OtherGames");
				StartCoroutine(waitForSound());
				break;

			// Does nothing when not connected. After logout, both facebookButtons on MainHome are
			// hidden.
			case enumButtonType.DisconnectFacebook:
				if (FacebookPlugin.Instance.isConnected == false)
					break;
				FacebookPlugin.Instance.Logout();
				GameObject.Find("Home").GetComponent<MainHome>().facebookButtons[0].SetActive(false);
				GameObject.Find("Home").GetComponent<MainHome>().facebookButtons[1].SetActive(false);
				break;

			case enumButtonType.Retry:
				string track2 = "Layout/" + GlobalVariables.instance.TableName + "/" + GlobalVariables.instance.sortingPref.val.ToString() + "/"
					+ GlobalVariables.instance.TablePosition + "/" + GlobalVariables.instance.currentDifficulty.val.ToString() + "/Retry";
				PluginScript.Instance.track(track2);
				GameObject.Find ("GameRoot").GetComponent<MainScript>().Retry();
				break;

			// gotoselect is set before Home is loaded, as SelectFromGame also does.
			case enumButtonType.OkTuto:
				GlobalVariables.instance.gotoselect = true;
				PluginScript.Instance.track("Tutorial/Finished");
				GlobalVariables.instance.currentLoadingScene = GlobalEnums.enumScene.Home.ToString();
				Application.LoadLevel(GlobalEnums.enumScene.Loading.ToString());
				break;
			// The pause check runs only in the Game scene; elsewhere, tracking and loading go
			// ahead directly.
			case enumButtonType.SelectFromGame:
				if (Application.loadedLevelName == GlobalEnums.enumScene.Game.ToString()) {
					GameObject go = GameObject.Find ("GameRoot");
					//Testes si pause
					if(go.GetComponent<MainScript>().TW_Pause[0].isActiveAndEnabled || 
						go.GetComponent<MainScript>().TW_Pause[1].isActiveAndEnabled)
						break;
				}
				string track3 = "Layout/" + GlobalVariables.instance.TableName + "/" + GlobalVariables.instance.sortingPref.val.ToString() + "/"
					+ GlobalVariables.instance.TablePosition + "/" + GlobalVariables.instance.currentDifficulty.val.ToString() + "/SelectTable";
				PluginScript.Instance.track(track3);
				GlobalVariables.instance.gotoselect = true;
				GlobalVariables.instance.currentLoadingScene = GlobalEnums.enumScene.Home.ToString();
				Application.LoadLevel(GlobalEnums.enumScene.Loading.ToString());
				break;
			default: 
				break; 
		} 
	}

	/// <summary>
	/// True only during the delay in waitForSound; OnClick returns early while it is set.
	/// </summary>
	bool waiting_for_sound = false;

	/// <summary>
	/// Waits the select sound's length plus 0.05 s, so a 0.25 s clip gives 0.3 s. It then clears
	/// the flag and runs the deferred action for buttonType. Types without a case below only clear
	/// the flag.
	/// </summary>
	private IEnumerator waitForSound()
	{
		waiting_for_sound = true;
		yield return new WaitForSeconds(SoundManager.Instance.select_sound.length + .05f);
		waiting_for_sound = false;

		switch(buttonType)
		{
			case enumButtonType.MoreGames:
				PluginScript.Instance.showMoreGames();
				break;
			case enumButtonType.OtherGames:
				PluginScript.Instance.showOtherGames();
				break;
			// In the translated share text, "%1s" becomes the app name and "%2s" the link. Subject
			// and title only take the app name.
			case enumButtonType.Share:
				string link = "http://goo.gl/gZAsep";
				string share = TextManager.translate["res_share"];
				string subject = TextManager.translate["share_subject"];
				string title = TextManager.translate["share_title"];
				share = share.Replace("%1s", TextManager.translate["app_name"]);
				share = share.Replace("%2s", link);
				subject = subject.Replace("%1s", TextManager.translate["app_name"]);
				title = title.Replace("%1s", TextManager.translate["app_name"]);
				PluginScript.Instance.share(share, subject, title, link);
				AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.ShareGame, 1);
				break;
			case enumButtonType.NewsLetter:
				OpenNewsletter();
				break;
			case enumButtonType.AppOfTheDay:
				AppOfTheDay.Instance.OnClick();
				break;
			case enumButtonType.Facebook:
				PluginScript.Instance.showMagmaFacebook();
				AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.FacebookButton, 1);
				PluginScript.Instance.track("Home/FaceBookButton");
				break;
			case enumButtonType.PrivacyPolicies:
				Application.OpenURL("http://www.renrivan.com/privacypolicy/");
				PluginScript.Instance.track("Home/Policies");
				break;
			default: 
				break; 
		} 
	}

	/// <summary>
	/// Uses the part of getPName's result after its last dot, so "a.b.c" gives "c". A name with no
	/// dot is used whole, since LastIndexOf returns -1 and Substring starts at 0.
	/// </summary>
	void OpenNewsletter()
	{
		string pname = string.Empty;
		pname = PluginScript.Instance.getPName();
		string uri = "http://m.renrivan.com/redir.aspx?quid=nl&os=Android&source=" + pname.Substring(pname.LastIndexOf(".") + 1);
		Application.OpenURL(uri);
	}
}
