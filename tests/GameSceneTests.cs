// The Game and Tutorial scenes as the host builds them, driven by clicks, keys and gestures, for
// what GameTableTests leaves: the toolbar hidden and shown, the back key and the application
// pause, retry from the lost screen, back to the table list, settings after a restart, the popups
// following the orientation (jobs 5, 7, 9), and the tutorial to its end and its restart (job 10).
using System.Linq;
using UnityEngine;
using Xunit;

public class GameSceneTests : System.IDisposable
{
	readonly System.IO.StringWriter errors = new System.IO.StringWriter();
	readonly System.IO.TextWriter stderr = System.Console.Error;

	public GameSceneTests() { System.Console.SetError(errors); }

	/// <summary>No script threw meanwhile (the engine logs what a message or coroutine throws).</summary>
	public void Dispose()
	{
		System.Console.SetError(stderr);
		Assert.DoesNotContain("[exception]", errors.ToString());
	}

	/// <summary>A game of the 36-tile Pyramid, as the table list starts it.</summary>
	static MainScript Game()
	{
		TestKit.Fresh();
		EngineHost.RegisterScene("Game", () =>
		{
			GameScene.Build();
			GlobalVariables g = EngineHost.SceneObjects.Select(o => o.GetComponent<GlobalVariables>()).First(c => c != null);
			g.TableName = "Pyramid.mhx";
			g.TableID = "Pyramid";
		});
		TestKit.Load("Game");
		return GameObject.Find("GameRoot").GetComponent<MainScript>();
	}

	static void Run(float seconds) { EngineHost.Run(seconds); }

	static void Click(string name)
	{
		TestKit.Click(name);
		Run(1.5f);
	}

	static void OpenPause()
	{
		Click("OpenToolBar");
		Click("PauseBackground");
	}

	static TileScript[] FreePair()
	{
		TileScript[] free = MainScript.pieces.Where(p => p.activeSelf).Select(p => p.GetComponent<TileScript>()).Where(t => t.isFree()).ToArray();
		foreach (TileScript a in free)
			foreach (TileScript b in free)
				if (a != b && a.equal(b))
					return new[] { a, b };
		return null;
	}

	static void LoadsHome()
	{
		for (int i = 0; i < 300 && Application.loadedLevelName != "Home"; i++)
			EngineHost.Frame();
		Assert.Equal("Home", Application.loadedLevelName);
	}

	[Fact]
	public void RetryAfterALossPutsBackTheDeal()
	{
		MainScript ms = Game();
		int[] deal = MainScript.pieces.Select(p => p.GetComponent<TileScript>().TileID).ToArray();
		TileScript[] pair = FreePair();
		TestKit.Click(pair[0].name);
		TestKit.Click(pair[1].name);
		Run(1.5f);
		Assert.False(pair[0].gameObject.activeSelf);

		ms.GameLost();
		Run(1.5f);
		Assert.True(ms.NGUILost.activeSelf);
		Click("Retry");
		Assert.False(ms.NGUILost.activeSelf);
		Assert.All(MainScript.pieces, p => Assert.True(p.activeSelf));
		Assert.Equal(deal, MainScript.pieces.Select(p => p.GetComponent<TileScript>().TileID).ToArray());
	}

	[Fact]
	public void SelectTableGoesBackToTheTableList()
	{
		Game();
		OpenPause();
		TestKit.Click("SelectFromGame");
		Assert.True(GlobalVariables.instance.gotoselect);
		LoadsHome();
	}

	[Fact]
	public void ToolbarShowsAndHidesTwice()
	{
		MainScript ms = Game();
		GameOrientationManager om = ms.GetComponent<GameOrientationManager>();
		Assert.False(om.GUIBaseLandscape.activeSelf);
		for (int i = 0; i < 2; i++)
		{
			Click("OpenToolBar");
			Assert.True(om.GUIBaseLandscape.activeSelf);
			Assert.True(GameObject.Find("AskHintBackground").GetComponent<BoxCollider>().enabled);
			Click("CloseToolBarBackground");
			Assert.False(om.GUIBaseLandscape.activeSelf);
			Assert.True(om.GUIButtonLandscape.activeSelf);
		}

		// turned while shown: the toolbar of the new side, without its show button
		Click("OpenToolBar");
		EngineHost.SetScreen(720, 1280, Program.ScreenDpi);
		Run(0.5f);
		Assert.True(om.GUIBasePortrait.activeSelf);
		Assert.False(om.GUIButtonPortrait.activeSelf);
		EngineHost.SetScreen(1280, 720, Program.ScreenDpi);
		Run(0.5f);
		Assert.True(om.GUIBaseLandscape.activeSelf);
		Assert.False(om.GUIButtonLandscape.activeSelf);
	}

	[Fact]
	public void SettingsStillOpenAfterARestart()
	{
		MainScript ms = Game();
		OpenPause();
		Click("RestartGame");
		Click("PauseBackground");
		Click("Settings");
		Run(1);
		Assert.True(ms.TW_Settings[0].gameObject.activeInHierarchy);
		Click("CloseSettings");
		Assert.False(ms.NGUISettings.activeSelf);
		Assert.False(ms.otherUIOpen);
	}

	[Fact]
	public void BackKeyAndApplicationPauseOpenThePause()
	{
		MainScript ms = Game();
		EngineHost.PressKey(KeyCode.Escape);
		Run(1.5f);
		Assert.True(ms.NGUIPause.activeSelf);
		EngineHost.PressKey(KeyCode.Escape);
		Run(1.5f);
		Assert.False(ms.NGUIPause.activeSelf);
		Assert.False(ms.otherUIOpen);

		EngineHost.ApplicationPause(true);
		Run(0.5f);
		Assert.True(ms.NGUIPause.activeSelf);
		Click("ResumeGame");
		Assert.False(ms.NGUIPause.activeSelf);
	}

	[Fact]
	public void BackKeyAfterALossDealsAgainAndAfterAWinGoesHome()
	{
		MainScript ms = Game();
		GameObject[] before = MainScript.pieces;
		ms.GameLost();
		Run(1.5f);
		EngineHost.PressKey(KeyCode.Escape);
		Run(1.5f);
		Assert.False(ms.NGUILost.activeSelf);
		Assert.All(before, p => Assert.True(p == null));

		GlobalVariables.instance.showAskForRate.val = false;
		ms.GameWin();
		Run(1.5f);
		Assert.True(ms.NGUIWin.activeSelf);
		EngineHost.PressKey(KeyCode.Escape);
		LoadsHome();
	}

	[Fact]
	public void PopupsFollowTheOrientation()
	{
		MainScript ms = Game();
		EngineHost.SetScreen(720, 1280, Program.ScreenDpi);
		Run(0.5f);
		Assert.True(ms.GetComponent<GameOrientationManager>().GUIButtonPortrait.activeSelf);
		Assert.Equal(Camera.main.orthographicSize, Camera.allCameras[2].orthographicSize);
		OpenPause();
		Assert.True(ms.TW_Pause[1].gameObject.activeInHierarchy);
		Assert.False(ms.TW_Pause[0].gameObject.activeInHierarchy);
		EngineHost.SetScreen(1280, 720, Program.ScreenDpi);
		Run(0.5f);
		Assert.True(ms.TW_Pause[0].gameObject.activeInHierarchy);
		Assert.Equal(Vector3.one, ms.TW_Pause[0].transform.localScale);
		Click("ResumeGame");
		Assert.False(ms.NGUIPause.activeSelf);
	}

	[Fact]
	public void TutorialRunsToItsEndThenTheTableList()
	{
		TestKit.Fresh();
		TestKit.Load("Tutorial");
		ScriptTutorial st = GameObject.Find("GameRoot").GetComponent<ScriptTutorial>();
		// zoom in, slide right and back, down and back, zoom out
		FingerGestures.Pinch(10);
		foreach (Vector2 d in new[] { new Vector2(-30, 0), new Vector2(60, 0), new Vector2(0, 30), new Vector2(0, -60) })
		{
			Run(0.2f);
			FingerGestures.Drag(d);
		}
		Run(0.2f);
		// each slide back puts the camera at the start again
		Assert.Equal(0f, Camera.main.transform.localPosition.x);
		Assert.Equal(0f, Camera.main.transform.localPosition.y);
		Assert.Equal(Vector3.one, Camera.main.transform.localScale);
		FingerGestures.Pinch(-10);
		Run(0.2f);
		Assert.True(st.arrow.activeSelf);

		// the pair it deals first, then back, hint and the same pair, then shuffle and the rest
		TestKit.Click("tile 0");
		TestKit.Click("tile 11");
		Run(5);
		Assert.Equal(TextManager.translate["res_tuto_3"].ToUpper(), st.labelInstruc.text);
		Click("GameBackBackground");
		Assert.True(GameObject.Find("tile 0") != null);
		Click("AskHintBackground");
		TestKit.Click("tile 0");
		TestKit.Click("tile 11");
		Run(5);
		Click("AskShuffleBackground");
		foreach (int[] pair in new[] { new[] { 1, 10 }, new[] { 5, 6 }, new[] { 2, 9 }, new[] { 4, 7 }, new[] { 3, 8 } })
		{
			TestKit.Click("tile " + pair[0]);
			TestKit.Click("tile " + pair[1]);
			Run(1);
		}
		Run(1);
		Assert.True(st.finishedGUI.activeSelf);

		TestKit.Click("OkTuto");
		Assert.True(GlobalVariables.instance.gotoselect);
		LoadsHome();
	}

	[Fact]
	public void TutorialRestartDealsTwelveTilesAgain()
	{
		TestKit.Fresh();
		TestKit.Load("Tutorial");
		Click("PauseBackground");
		Click("RestartGame");
		Assert.Equal(12, Object.FindObjectsOfType<TileScript>().Length);
		string time = GameObject.Find("TimeLabel").GetComponent<UILabel>().text;
		Run(2);
		Assert.NotEqual(time, GameObject.Find("TimeLabel").GetComponent<UILabel>().text);
	}
}
