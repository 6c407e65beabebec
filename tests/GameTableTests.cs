/*
 * Drives the Game scene through the test host, first as a player would (playing to a win, blocked
 * tiles, effects, camera, hint, shuffle, back, pause, menus, settings) and then against the rules
 * underneath. Each test starts from fresh state with only the Managers scene loaded, so the
 * preferences in GlobalVariables can be set before StartGame loads Game and waits for the table to
 * settle. Standard error is redirected from the constructor to Dispose, and a test fails if the
 * engine logged an exception in between. The helpers rebuild deals from the lock lists.
 * RemovalOrder finds a sequence of free pairs that empties the table, and DealSolvable gives each
 * of those pairs a shared id so that clicking them in order wins. DealWithoutMatch leaves no free
 * pair at all, and FreeIn and FreePairs restate the freedom and match rules on their own so they
 * can be compared with TileScript and MainScript.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The game table (issue 3) through the host's Game scene: first jobs 5 to 9 as a player meets
// them, then the rules they rest on (TileScript.isFree / equal, Layout, the shuffles, hasMatch,
// the lost path).
public class GameTableTests : IDisposable
{
	/// <summary>
	/// Collects everything the engine writes to standard error during one test; Dispose searches it
	/// for logged exceptions.
	/// </summary>
	readonly System.IO.StringWriter errors = new System.IO.StringWriter();
	/// <summary>
	/// The real standard error, kept so Dispose can put it back.
	/// </summary>
	readonly System.IO.TextWriter stderr = Console.Error;

	public GameTableTests()
	{
		// Redirected before Fresh and the Managers load, so errors thrown during setup are caught
		// too.
		Console.SetError(errors);
		TestKit.Fresh();
		// a scene holding only the persistent managers, to set the preferences before Game starts
		EngineHost.RegisterScene("Managers", SceneKit.EnsureManagers);
		// Loading Managers alone creates GlobalVariables and the other managers, so each test can
		// set preferences before Game reads them.
		TestKit.Load("Managers");
	}

	/// <summary>No script threw meanwhile (the engine logs what a message or coroutine throws).</summary>
	public void Dispose()
	{
		// Restored before asserting, so a failing assert does not leave the next test writing into
		// this test's buffer.
		Console.SetError(stderr);
		Assert.DoesNotContain("[exception]", errors.ToString());
	}

	// ---- helpers ----

	static GlobalVariables G { get { return GlobalVariables.instance; } }

	/// <summary>
	/// Looked up on every access rather than cached, so it always finds the GameRoot of the Game
	/// scene loaded now.
	/// </summary>
	static MainScript Main { get { return GameObject.Find("GameRoot").GetComponent<MainScript>(); } }

	/// <summary>
	/// The index is a position in MainScript.pieces; FreeIn and RemovalOrder treat lock-list
	/// entries as these same positions.
	/// </summary>
	static TileScript Tile(int i) { return MainScript.pieces[i].GetComponent<TileScript>(); }

	static IEnumerable<TileScript> Tiles { get { return MainScript.pieces.Select(p => p.GetComponent<TileScript>()); } }

	static MainScript StartGame(string table, GlobalVariables.enumDifficulty difficulty = GlobalVariables.enumDifficulty.Easy, bool effects = false)
	{
		G.TableName = table + ".mhx";
		G.TableID = table;
		G.currentDifficulty.val = difficulty;
		G.UseEffects.val = effects;
		// The rate prompt is switched off so a win goes straight to the win screen; a test that
		// wants the prompt must set it again after this call.
		G.showAskForRate.val = false;
		TestKit.Load("Game");
		// Waits until the opening pause tween has finished and no effect animation is running, so
		// every test starts from a table at rest.
		TestKit.RunUntil(() => !Main.TW_Pause[0].isActiveAndEnabled && !FXManager.instance.AnimPlaying);
		return Main;
	}

	static void Click(TileScript t)
	{
		// UICamera.Click reports whether the object could take the click; the message names the
		// tile that could not.
		Assert.True(UICamera.Click(t.gameObject), t.name + " not clickable");
		// One frame lets the click's handlers run before the caller checks selection or matching.
		EngineHost.Frame();
	}

	/// <summary>Free when the lock lists say so, with the alive set given (the rule DESIGN.md states).</summary>
	static bool FreeIn(Layout.Coord c, bool[] alive)
	{
		// any(d) is true when lock list d names at least one tile that is still alive.
		Func<int, bool> any = d => c.d[d].file.Any(j => alive[j]);
		// A tile is free when nothing alive is in list 4 (its covering tiles), and neither
		// opposite pair of lists (0 with 2, 1 with 3) has alive tiles on both sides. For example,
		// an alive neighbour only in list 0 leaves the tile free, but alive neighbours in both 0
		// and 2 block it.
		return !any(4) && !(any(0) && any(2)) && !(any(1) && any(3));
	}

	/// <summary>An order in which the table empties two free tiles at a time.</summary>
	static List<int[]> RemovalOrder(Layout.Coord[] coords)
	{
		// The fixed seed makes the order, and so the deal, the same on every run; random picks can
		// strand tiles, so up to 100 attempts are made.
		System.Random rng = new System.Random(7);
		for (int attempt = 0; attempt < 100; attempt++)
		{
			bool[] alive = Enumerable.Repeat(true, coords.Length).ToArray();
			List<int[]> order = new List<int[]>();
			// Each round removes one pair; 36 tiles need 18 rounds.
			while (order.Count * 2 < coords.Length)
			{
				// The free set is worked out again after every removal, because removing a pair
				// can free its neighbours.
				List<int> free = Enumerable.Range(0, coords.Length).Where(i => alive[i] && FreeIn(coords[i], alive)).ToList();
				if (free.Count < 2)
					break;
				int a = free[rng.Next(free.Count)];
				// a is taken out of the list first so that b is always a different tile.
				free.Remove(a);
				int b = free[rng.Next(free.Count)];
				alive[a] = alive[b] = false;
				order.Add(new[] { a, b });
			}
			// An attempt counts only if it removes every tile; one that ends with fewer than two
			// free tiles is thrown away.
			if (order.Count * 2 == coords.Length)
				return order;
		}
		// Reached only if all 100 seeded attempts strand tiles.
		throw new InvalidOperationException("no removal order");
	}

	/// <summary>Deals the table again so that it is won by removing the pairs in the order returned.</summary>
	static List<int[]> DealSolvable()
	{
		List<int[]> order = RemovalOrder(Tiles.Select(t => t.coord).ToArray());
		// Pair k gets id k % 30, which keeps every id below 30, away from the flower and season
		// groups that match across ids. On 36 tiles this gives 18 pairs with ids 0 to 17; on 72
		// tiles, pairs 0 and 30 both get id 0, and any two free tiles with that id still match.
		for (int k = 0; k < order.Count; k++)
		{
			Tile(order[k][0]).TileID = k % 30;
			Tile(order[k][1]).TileID = k % 30;
		}
		// Recolours the tiles after their ids have been rewritten, so the backgrounds (gray for
		// blocked) are in line with the new deal.
		Main.GrayTiles();
		return order;
	}

	static void PlayPair(int[] pair)
	{
		// The first click selects a tile and the second, on an equal free tile, matches the pair.
		Click(Tile(pair[0]));
		Click(Tile(pair[1]));
	}

	// ---- job 5: the game ----

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PlayingEveryPairWinsWithStarsRecordAndStatistics(bool effects)
	{
		MainScript ms = StartGame("Bridge", effects: effects);
		Assert.Equal(36, MainScript.pieces.Length);
		// Cleared so the log checks below see only what this game sent.
		AndroidDevice.Device.Log.Clear();
		foreach (int[] pair in DealSolvable())
			PlayPair(pair);
		// The win screen can come after the last pair's animation, so the test waits for it
		// instead of checking at once.
		TestKit.RunUntil(() => Main.NGUIWin.activeSelf);
		// achievements, cloud save and score reach the device's game services (signed out here: it drops them)
		Assert.Contains("games: not signed in, unlock achievement com.renrivan.game.Mahjong3.Easywinner dropped", AndroidDevice.Device.Log);
		Assert.Contains("games: not signed in, cloud state #0 save dropped", AndroidDevice.Device.Log);
		Assert.Equal(1, G.score.val);
		Assert.Contains("games: not signed in, score 1 to YOUR_LEADERBOARD_ID dropped", AndroidDevice.Device.Log);

		// Every tile has been removed once all pairs are played.
		Assert.True(Tiles.All(t => !t.gameObject.activeSelf));
		Assert.True(G.finishedTables["Bridge"]);
		// A quick win on Easy must give three stars and count as one play and one Easy win.
		Assert.Equal(3, G.starsEasy["Bridge"]);
		Assert.Equal(1, G.timesTableBeenPlayedEasy["Bridge"]);
		Assert.Equal(1, G.nbWinEasyGames.val);
		Assert.Equal(G.lastScore, G.recordEasy["Bridge"]);
		Assert.All(ms.starsLandscape, s => Assert.True(s.value));
		// Requires a record under ten seconds, such as 00:04.
		Assert.StartsWith("RECORD: 00:0", ms.recordTimeLabels[0].text);
	}

	[Fact]
	public void BlockedTileIsGrayedAndCannotBeSelected()
	{
		StartGame("Pyramid");
		// A tile that is not free yet still counts as on top, so it can be clicked and must be
		// turned away.
		TileScript blocked = Tiles.First(t => !t.isFree() && t.isOnTop());
		TileScript free = Tiles.First(t => t.isFree());
		// Blocked tiles are tinted gray; free tiles keep a white background.
		Assert.Equal(new Color(0.7058824f, 0.7058824f, 0.7058824f), blocked.background.color);
		Assert.Equal(Color.white, free.background.color);

		// a blocked tile shakes and goes back to its place, unselected
		Vector3 place = blocked.transform.localPosition;
		// The first frame delivers the click, and the extra frame lets the shake move the tile
		// away from its place.
		Click(blocked);
		EngineHost.Frame();
		Assert.False(blocked.selected);
		Assert.NotEqual(place, blocked.transform.localPosition);
		// After the shake time plus a margin, the tile is back where it started.
		EngineHost.Run(FXManager.instance.shake_time + 0.1f);
		Assert.Equal(place, blocked.transform.localPosition);
		// Clicking a free tile twice selects it and then clears the selection.
		Click(free);
		Assert.True(free.selected);
		Click(free);
		Assert.False(free.selected);

		// the gray switch shows every tile plain
		GameOrientationManager om = Main.GetComponent<GameOrientationManager>();
		TestKit.Click("OpenToolBar");
		// Gives the toolbar's opening animation time to finish before its buttons are used.
		EngineHost.Run(0.6f);
		Assert.True(om.GUIBaseLandscape.activeSelf && !om.GUIButtonLandscape.activeSelf);
		// With gray off, even the blocked tile shows a white background.
		TestKit.Click("SwitchGrayBackground");
		Assert.Equal(Color.white, blocked.background.color);

		// the toolbar slides away behind its open button
		TestKit.Click("CloseToolBarBackground");
		// The toolbar's closing animation takes a little longer than its opening.
		EngineHost.Run(0.7f);
		Assert.True(!om.GUIBaseLandscape.activeSelf && om.GUIButtonLandscape.activeSelf);
	}

	[Fact]
	public void EffectsMoveTheMatchedPairAwayThenTheCountsAreTakenAgain()
	{
		StartGame("Bridge", effects: true);
		List<int[]> order = DealSolvable();
		TileScript a = Tile(order[0][0]), b = Tile(order[0][1]);
		string before = Main.matcheLabels[0].text;
		PlayPair(order[0]);
		// With effects on, a matched tile stays active and moving until its animation ends.
		Assert.True(a.gameObject.activeSelf && a.moving);
		Assert.True(FXManager.instance.AnimPlaying);
		// The center and spiral phases run one after the other; after both, plus a margin, the
		// animation is over.
		EngineHost.Run(FXManager.instance.center_speed + FXManager.instance.spiral_speed + 0.1f);
		Assert.False(FXManager.instance.AnimPlaying);
		// Once the animation ends, both tiles are hidden and the scale it changed is back to one.
		Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);
		Assert.Equal(Vector3.one, a.transform.localScale);
		// The matches label is counted again after the pair leaves and must equal the count
		// FreePairs works out independently.
		Assert.Equal(FreePairs().ToString(), Main.matcheLabels[0].text);
	}

	/// <summary>The matches the table offers now, counted as hasMatch does: each free tile whose
	/// id (flowers and seasons as one id each) an earlier free tile has.</summary>
	static int FreePairs()
	{
		// Ids 30 to 33 fold into one key and 34 to 38 exclusive into another, so any two flowers
		// or any two seasons match.
		Func<int, int> group = id => id >= 30 && id < 34 ? 1000 : (id >= 34 && id < 38 ? 1001 : id);
		// A group of n free tiles adds n - 1. For example, three free 5s and one free 31 give 2 +
		// 0 = 2.
		return Tiles.Where(t => t.gameObject.activeSelf && t.isFree()).GroupBy(t => group(t.TileID)).Sum(g => g.Count() - 1);
	}

	/// <summary>Whether the main camera's view overlaps the tile (given more, the box that holds them).</summary>
	static bool InView(params TileScript[] tiles)
	{
		// NGUI returns the camera's view corners bottom-left, top-left, top-right, bottom-right,
		// so c[0] holds the minima and c[2] the maxima.
		Vector3[] c = NGUITools.GetWorldCorners(Camera.main);
		Bounds[] b = tiles.Select(t => t.GetComponent<Collider>().bounds).ToArray();
		// True when the combined bounds of the tiles overlap the view rectangle on both x and y.
		return b.Max(x => x.max.x) > c[0].x && b.Min(x => x.min.x) < c[2].x && b.Max(x => x.max.y) > c[0].y && b.Min(x => x.min.y) < c[2].y;
	}

	[Fact]
	public void CameraFitsZoomsPansAndFollowsTheOrientation()
	{
		StartGame("Diamond", effects: true);
		// With effects on, the tiles drop into place at the start, so the test waits before
		// measuring.
		EngineHost.Run(2f);   // the tiles fall into place
		GameOrientationManager om = Main.GetComponent<GameOrientationManager>();
		foreach (bool portrait in new[] { false, true })
		{
			if (portrait)
			{
				// A portrait screen size; the manager switches to the portrait interface.
				EngineHost.SetScreen(720, 1280, 320);
				EngineHost.Run(0.5f);
				Assert.True(om.GUIFeedbackPortrait.activeSelf && !om.GUIFeedbackLandscape.activeSelf);
			}
			float fitted = Camera.main.orthographicSize;
			// At rest the camera sits at the minimum zoom for the orientation, which fits the
			// whole table.
			Assert.Equal(fitted, portrait ? Main.minZoomPortrait : Main.minZoomLandscape);
			Assert.All(Tiles, t => Assert.True(InView(t), t.name + " out of view"));

			FingerGestures.Pinch(4f);
			EngineHost.Frame();
			// A pinch of 4 lowers the orthographic size by 4 times zoomSpeed, compared to three
			// decimals.
			Assert.Equal(fitted - 4f * Main.zoomSpeed, Camera.main.orthographicSize, 3);
			// zoomed in, far drags each way move the view and stop at the table's edges
			FingerGestures.Pinch(100f);
			foreach (Vector2 d in new[] { new Vector2(5000, 0), new Vector2(-5000, 0), new Vector2(0, 5000), new Vector2(0, -5000) })
			{
				Vector3 at = Camera.main.transform.position;
				FingerGestures.Drag(d);
				EngineHost.Frame();
				// Each far drag moves the camera, and the check below shows it stops while the
				// table is still in view.
				Assert.NotEqual(at, Camera.main.transform.position);
				Assert.True(InView(Tiles.ToArray()));
			}
			// Zooming far out returns the camera to the fitted size; after the small drag the
			// camera is back at the origin.
			FingerGestures.Pinch(-100f);
			FingerGestures.Drag(new Vector2(1, 1));
			EngineHost.Frame();
			Assert.Equal(fitted, Camera.main.orthographicSize);
			Assert.Equal(Vector3.zero, Camera.main.transform.position);
		}
	}

	// ---- job 6: hint, shuffle, back ----

	[Fact]
	public void BackRestoresTheLastPairThreeTimes()
	{
		StartGame("Square");
		List<int[]> order = DealSolvable();
		Vector3[] place = Tiles.Select(t => t.transform.localPosition).ToArray();
		// Four pairs are played so that three backs can be undone and one pair still stays
		// removed.
		for (int k = 0; k < 4; k++)
			PlayPair(order[k]);
		TestKit.Click("OpenToolBar");
		EngineHost.Run(0.6f);
		// Backs undo the most recent pair first: order[3], then order[2], then order[1].
		for (int k = 3; k >= 1; k--)
		{
			TestKit.Click("GameBackBackground");
			// Waits until the dialog is shown and its opening tween is done, so the Yes button
			// takes the click.
			TestKit.RunUntil(() => Main.NGUIAskBack.activeSelf && !Main.TW_AskBack[0].isActiveAndEnabled);
			// The dialog names how many backs are left before this one is spent.
			Assert.Contains((k).ToString(), Main.LabelBackLefts[0].text);
			TestKit.Click("BackYes");
			TestKit.RunUntil(() => !Main.NGUIAskBack.activeSelf);
			Assert.True(Tile(order[k][0]).gameObject.activeSelf && Tile(order[k][1]).gameObject.activeSelf);
			Assert.Equal(place[order[k][0]], Tile(order[k][0]).transform.localPosition);
			// Only the last pair comes back; the pair before it stays removed.
			Assert.False(Tile(order[k - 1][0]).gameObject.activeSelf);
			Assert.Equal((k - 1).ToString(), Main.backLabel[0].text);
		}
		// With no backs left the button is disabled, and askBack no longer opens its dialog.
		Assert.False(Main.backButton[0].GetComponent<InGameGUIButton>().enabled);
		Main.askBack();
		EngineHost.Run(0.5f);
		Assert.False(Main.NGUIAskBack.activeSelf);
	}

	[Fact]
	public void HintShowsAFreePairThreeTimes()
	{
		StartGame("Pyramid");
		DealSolvable();
		TestKit.Click("OpenToolBar");
		EngineHost.Run(0.6f);
		for (int k = 3; k >= 1; k--)
		{
			TestKit.Click("AskHintBackground");
			TestKit.RunUntil(() => Main.NGUIAskHint.activeSelf && !Main.TW_AskHint[0].isActiveAndEnabled);
			TestKit.Click("HintYes");
			TestKit.RunUntil(() => !Main.NGUIAskHint.activeSelf);
			// Hinted tiles are found by the hint's background tint; exactly one free, equal pair
			// must carry it.
			List<TileScript> hinted = Tiles.Where(t => t.background.color == new Color(0.78431374f, 1, 1)).ToList();
			Assert.Equal(2, hinted.Count);
			Assert.True(hinted[0].equal(hinted[1]) && hinted.All(t => t.isFree()));
			Assert.Equal((k - 1).ToString(), Main.hintLabel[0].text);
			// Resets the colours so the next round counts only the tiles of its own hint.
			Main.GrayTiles();
		}
		Main.askHint();
		EngineHost.Run(0.5f);
		Assert.False(Main.NGUIAskHint.activeSelf);
	}

	[Fact]
	public void ShuffleKeepsTheTileSetThreeTimes()
	{
		StartGame("Fortress");
		// The ids sorted form the multiset of tiles, which a shuffle may move around but must not
		// change.
		List<int> before = Tiles.Select(t => t.TileID).OrderBy(i => i).ToList();
		TestKit.Click("OpenToolBar");
		EngineHost.Run(0.6f);
		for (int k = 3; k >= 1; k--)
		{
			TestKit.Click("AskShuffleBackground");
			TestKit.RunUntil(() => Main.NGUIAskShuffle.activeSelf && !Main.TW_AskReshuffle[0].isActiveAndEnabled);
			TestKit.Click("ShuffleYes");
			TestKit.RunUntil(() => !Main.NGUIAskShuffle.activeSelf);
			Assert.Equal(before, Tiles.Select(t => t.TileID).OrderBy(i => i).ToList());
			Assert.Equal((k - 1).ToString(), Main.shuffleLabel[0].text);
		}
		Assert.False(Main.shuffleButton[0].GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void ShuffleRetriesUntilAMatchSpendOneShuffle()
	{
		StartGame("Pyramid");
		// two tiles left, one on the other: no deal of them has a match, so reshuffleNow retries
		TileScript under = Tiles.First(t => t.coord.d[4].file.Length > 0);
		TileScript top = Tile(under.coord.d[4].file[0]);
		foreach (TileScript t in Tiles.Where(t => t != under && t != top))
			t.gameObject.SetActive(false);
		// A single call must cost one shuffle in total, leaving 2 of the 3.
		Main.reshuffleNow(0);
		Assert.Equal("2", Main.shuffleLabel[0].text);
	}

	[Fact]
	public void NoMoreMatchesOffersAShuffle()
	{
		StartGame("Bridge");
		DealWithoutMatch();
		TestKit.RunUntil(() => Main.NGUIAskNoMoreMatches.activeSelf);
		// Waits out the dialog's opening before Yes is clicked.
		EngineHost.Run(1.2f);
		TestKit.Click("NoMoreMatchYes");
		TestKit.RunUntil(() => !Main.NGUIAskNoMoreMatches.activeSelf);
		Assert.Equal("2", Main.shuffleLabel[0].text);
	}

	[Fact]
	public void BackKeyOnNoMoreMatchesLosesThatDealAndRetryDealsItAgain()
	{
		StartGame("Bridge");
		// The array is kept to show later that the Game scene was not loaded again.
		GameObject[] pieces = MainScript.pieces;
		// The first deal, saved before DealWithoutMatch rewrites the ids; Retry must restore this
		// deal.
		List<int> dealt = Tiles.Select(t => t.TileID).ToList();
		DealWithoutMatch();
		TestKit.RunUntil(() => Main.NGUIAskNoMoreMatches.activeSelf);
		EngineHost.Run(1.2f);
		// Escape on the no-more-matches dialog declines the shuffle and ends the deal as lost.
		EngineHost.PressKey(KeyCode.Escape);
		TestKit.RunUntil(() => Main.NGUILost.activeSelf && !Main.TW_Lost[0].isActiveAndEnabled);
		// The same pieces array shows the lost screen came up in the running scene.
		Assert.Same(pieces, MainScript.pieces);
		TestKit.Click("Retry");
		EngineHost.Run(1f);
		Assert.False(Main.NGUILost.activeSelf);
		Assert.Equal(dealt, Tiles.Select(t => t.TileID).ToList());
	}

	/// <summary>Every free tile of the table gets an id of its own (the others share ids in pairs).</summary>
	static void DealWithoutMatch()
	{
		// Free tiles get 0, 1, 2 and so on, all different. The blocked tiles then get 20 + id %
		// 10, so their ids fall in 20 to 29. For example, with 6 free tiles the first blocked
		// tiles get 26, 27, 28, 29, 20.
		int id = 0;
		foreach (TileScript t in Tiles.Where(t => t.isFree()))
			t.TileID = id++;
		foreach (TileScript t in Tiles.Where(t => !t.isFree()))
			t.TileID = 20 + (id++ % 10);
		Main.GrayTiles();
		// hasMatch looks only at free tiles, so the shared ids among blocked tiles do not count.
		Assert.False(Main.hasMatch());
	}

	// ---- job 7: pause, restart, retry, menus ----

	[Fact]
	public void PauseResumeRetryRestartAndMainMenu()
	{
		StartGame("Pyramid");
		// Taken before DealSolvable, so Retry must bring back the deal the game made, not the
		// solvable one.
		List<int> dealt = Tiles.Select(t => t.TileID).ToList();
		List<int[]> order = DealSolvable();
		PlayPair(order[0]);
		string running = Main.timeLabels[0].text;
		// The clock ticks once a pair has been played.
		EngineHost.Run(1.1f);
		Assert.NotEqual(running, Main.timeLabels[0].text);
		TestKit.Click("OpenToolBar");
		EngineHost.Run(0.6f);
		TestKit.Click("PauseBackground");
		TestKit.RunUntil(() => Main.NGUIPause.activeSelf && !Main.TW_Pause[0].isActiveAndEnabled);
		string time = Main.timeLabels[0].text;
		// While paused, the time label does not change.
		EngineHost.Run(2f);
		Assert.Equal(time, Main.timeLabels[0].text);
		TestKit.Click("ResumeGame");
		TestKit.RunUntil(() => !Main.NGUIPause.activeSelf);

		// retry: the first deal again, every tile back
		Main.Retry();
		EngineHost.Frame();
		Assert.True(Tiles.All(t => t.gameObject.activeSelf));
		Assert.Equal(dealt, Tiles.Select(t => t.TileID).ToList());

		// restart: a new deal of the same table, the same time for the third star
		float starTime = Main.maxTimeEasy;
		TestKit.Click("PauseBackground");
		TestKit.RunUntil(() => Main.NGUIPause.activeSelf && !Main.TW_Pause[0].isActiveAndEnabled);
		TestKit.Click("RestartGame");
		EngineHost.Run(0.5f);
		// All 36 tiles are back and active after the restart.
		Assert.Equal(36, MainScript.pieces.Count(p => p != null && p.activeSelf));
		Assert.False(Main.NGUIPause.activeSelf);
		Assert.Equal(starTime, Main.maxTimeEasy);

		TestKit.Click("PauseBackground");
		TestKit.RunUntil(() => Main.NGUIPause.activeSelf && !Main.TW_Pause[0].isActiveAndEnabled);
		TestKit.Click("MainMenu");
		TestKit.RunUntil(() => Application.loadedLevelName == "Home");
	}

	// ---- job 8: win and lose ----

	[Fact]
	public void LosingCountsTheLossAndShowsTheLostScreen()
	{
		StartGame("Bridge");
		// All three shuffles are spent first, so a deal with no match leaves nothing to offer and
		// the game is lost.
		for (int k = 0; k < 3; k++)
			Main.reshuffleNow(0);
		DealWithoutMatch();
		TestKit.RunUntil(() => Main.NGUILost.activeSelf);
		Assert.Equal(1, G.nbLoseGames.val);
		Assert.False(Main.NGUIWin.activeSelf);
	}

	[Fact]
	public void EveryFifthWinAsksForARate()
	{
		// Four earlier wins are already counted, so this win is the fifth, which shows the prompt
		// and resets the count to 0.
		G.lastShowAskWin.val = 4;
		G.showAskForRate.val = true;
		StartGame("Bridge");
		// Set again because StartGame switches the prompt off.
		G.showAskForRate.val = true;
		foreach (int[] pair in DealSolvable())
			PlayPair(pair);
		TestKit.RunUntil(() => UnityEngine.Object.FindObjectOfType<Ask4RateScript>() != null);
		Assert.Equal(0, G.lastShowAskWin.val);
		Assert.False(Main.NGUIWin.activeSelf);
		EngineHost.Run(0.5f);
		TestKit.Click("AskClose");   // closing it goes on to the win screen
		TestKit.RunUntil(() => Main.NGUIWin.activeSelf && UnityEngine.Object.FindObjectOfType<Ask4RateScript>() == null);
	}

	// ---- job 9: settings in game ----

	[Fact]
	public void SettingsChangeTileStyleSeasonAndToggles()
	{
		StartGame("Pyramid");
		TestKit.Click("OpenToolBar");
		EngineHost.Run(0.6f);
		// after a restart as well
		TestKit.Click("PauseBackground");
		TestKit.RunUntil(() => Main.NGUIPause.activeSelf && !Main.TW_Pause[0].isActiveAndEnabled);
		TestKit.Click("RestartGame");
		EngineHost.Run(0.5f);
		TestKit.Click("PauseBackground");
		TestKit.RunUntil(() => Main.NGUIPause.activeSelf && !Main.TW_Pause[0].isActiveAndEnabled);
		TestKit.Click("Settings");
		TestKit.RunUntil(() => Main.NGUISettings.activeSelf && !Main.TW_Settings[0].isActiveAndEnabled);

		TestKit.Click("TileStyle1");
		Assert.Equal(1, G.tileAtlasIndex.val);
		// Every tile's sprite now takes its images from the chosen atlas.
		Assert.All(Tiles, t => Assert.Equal(G.tilesAtlas[1], t.sprite.atlas));

		TestKit.Click("SeasonWinter");
		Assert.Equal(GlobalVariables.Season.Winter, G.season.val);
		Assert.All(Tiles, t => Assert.StartsWith("winter_", t.background.spriteName));
		// Winter is background index 3 (Summer is index 1 at Home); the game background follows
		// the season.
		Assert.Equal(G.Backgrounds[3].GetComponent<UITexture>().mainTexture, Main.GetComponent<GameOrientationManager>().background.mainTexture);

		bool sound = G.PlaySound.val, music = G.PlayMusic.val;
		TestKit.Click("SoundToggle");
		TestKit.Click("MusicToggle");
		Assert.Equal(!sound, G.PlaySound.val);
		Assert.Equal(!music, G.PlayMusic.val);
		// Music playback follows the music switch right away.
		Assert.Equal(G.PlayMusic.val, SoundManager.Instance.musicSource.isPlaying);
		bool effects = G.UseEffects.val;
		TestKit.Click("EffectsToggle");
		Assert.Equal(!effects, G.UseEffects.val);
		// Each season has its own effect object, indexed by the season value, which is shown only
		// while effects are on.
		Assert.Equal(!effects, FXManager.instance.seasonEffects[(int)G.season.val].activeSelf);

		TestKit.Click("CloseSettings");
		TestKit.RunUntil(() => !Main.NGUISettings.activeSelf);
	}

	[Fact]
	public void SettingsAtHomeChangeSeasonTileStyleAndMusic()
	{
		TestKit.Load("Home");
		G.firstTuto.val = false;
		MainHome home = GameObject.Find("Home").GetComponent<MainHome>();
		SettingsScript settings = home.GetComponent<SettingsScript>();
		// Waits for the Home intro animation to end before the Settings click.
		TestKit.RunUntil(() => !home.playingAnim);
		TestKit.Click("Settings");
		TestKit.RunUntil(() => home.SettingsUI.activeSelf && !home.playingAnim);

		TestKit.Click("SeasonSummer");
		Assert.Equal(GlobalVariables.Season.Summer, G.season.val);
		// The settings background changes with the season at Home as well.
		Assert.Equal(G.Backgrounds[1].GetComponent<UITexture>().mainTexture, settings.background.mainTexture);
		// Only the selected season's item is highlighted.
		Assert.All(settings.backgroundItems, b => Assert.Equal(b.season == GlobalVariables.Season.Summer, b.Hightlight.activeSelf));

		TestKit.Click("TileStyle2");
		Assert.Equal(2, G.tileAtlasIndex.val);
		// Only tile style 2 stays highlighted.
		Assert.All(settings.tileItems, t => Assert.Equal(t.id == 2, t.higlight.activeSelf));

		Assert.True(SoundManager.Instance.musicSource.isPlaying);
		TestKit.Click("MusicToggle");
		Assert.False(G.PlayMusic.val);
		Assert.False(SoundManager.Instance.musicSource.isPlaying);
		// Every music toggle shown reflects the switch being off.
		Assert.All(settings.musicToggles, t => Assert.False(t.value));
		TestKit.Click("MusicToggle");
		Assert.True(SoundManager.Instance.musicSource.isPlaying);
	}

	// ---- the rules ----

	[Fact]
	public void IsFreeFollowsTheLockLists()
	{
		StartGame("Pyramid");
		foreach (TileScript t in Tiles)
		{
			// Freedom is compared against FreeIn with the current alive set for every tile.
			bool[] alive = Tiles.Select(x => x.gameObject.activeSelf).ToArray();
			Assert.Equal(FreeIn(t.coord, alive), t.isFree());
		}
		// the top tile frees what it covers
		TileScript top = Tiles.OrderBy(t => t.coord.z).First();
		// A tile whose list 4 holds the top tile, so it is covered and cannot be free.
		TileScript under = Tile(Tiles.First(t => t.coord.d[4].file.Contains(top.index)).index);
		Assert.False(under.isFree());
		// The whole top layer is hidden, which empties list 4 of the tile below.
		foreach (TileScript t in Tiles.Where(t => t.coord.z == top.coord.z))
			t.gameObject.SetActive(false);
		// Uncovered, the tile below is free exactly when one of its x sides (list 0 or list 2) has
		// no neighbours.
		Assert.Equal(under.coord.d[0].file.Length == 0 || under.coord.d[2].file.Length == 0, under.isFree());
	}

	[Fact]
	public void EqualMatchesSameIdsAnyFlowerAndAnySeason()
	{
		StartGame("Bridge");
		TileScript a = Tile(0), b = Tile(1);
		// Sets both ids and asks whether a equals b.
		Func<int, int, bool> eq = (x, y) => { a.TileID = x; b.TileID = y; return a.equal(b); };
		Assert.True(eq(5, 5));
		Assert.False(eq(5, 6));
		// Any two flowers (30 to 33) match, and so do any two seasons (34 to 37).
		Assert.True(eq(30, 33));
		Assert.True(eq(34, 37));
		// A flower never matches a season, and 29 stays outside the flower group.
		Assert.False(eq(33, 34));
		Assert.False(eq(29, 30));
		// From 38 on, ids match only themselves again.
		Assert.True(eq(38, 38));
		Assert.False(eq(37, 38));
	}

	[Fact]
	public void LayoutLoadsTilesAndLocksAndCentres()
	{
		foreach (string name in SceneKit.TableNames())
		{
			Layout l = new Layout("AllTables/" + name);
			l.load();
			// Each table must have an even number of tiles so that it can be emptied in pairs.
			Assert.True(l.coords.Length % 2 == 0, name);
			for (int i = 0; i < l.coords.Length; i++)
			{
				Layout.Coord c = l.coords[i];
				Assert.Equal(i, c.i);
				// The side lists are mirrored: a tile in i's list 0 has i in its own list 2.
				Assert.All(c.d[0].file, j => Assert.Contains(i, l.coords[j].d[2].file));
				// List 0 neighbours lie 69 units lower in x, to two decimals.
				Assert.All(c.d[0].file, j => Assert.Equal(c.x - 69f, l.coords[j].x, 2));
				// Covering tiles in list 4 have a z that is 5 lower.
				Assert.All(c.d[4].file, j => Assert.Equal(c.z - 5f, l.coords[j].z));
			}
		}
		// Every table is loaded again only to collect its size; the sizes checked are 36, 72 and
		// 144.
		List<int> sizes = SceneKit.TableNames().Select(n => { Layout l = new Layout("AllTables/" + n); l.load(); return l.coords.Length; }).ToList();
		Assert.True(sizes.Count >= 9);
		Assert.Contains(36, sizes);
		Assert.Contains(72, sizes);
		Assert.Contains(144, sizes);

		Layout p = new Layout("AllTables/Pyramid.mhx");
		p.load();
		Assert.Equal(36, p.coords.Length);
		// Before Centering, the first tile's coordinates are the file positions scaled by these
		// factors.
		Assert.Equal(-100 * 1.725f, p.coords[0].x, 3);
		Assert.Equal(-75 * 1.778f, p.coords[0].y, 3);
		Layout q = new Layout("AllTables/Pyramid.mhx");
		q.load();
		// The same layout is centred twice, once with RemoveAdd true and once with it false, to
		// compare the two results.
		G.RemoveAdd.val = true;
		p.Centering();
		G.RemoveAdd.val = false;
		q.Centering();
		// the lower middle of the distinct x and of the distinct y values goes to 0; ads shift all down 89
		Func<IEnumerable<float>, float> lowerMiddle = v => { List<float> d = v.Distinct().OrderBy(f => f).ToList(); return d[(d.Count - 1) / 2]; };
		Assert.Equal(0f, lowerMiddle(p.coords.Select(c => c.x)), 3);
		Assert.Equal(0f, lowerMiddle(p.coords.Select(c => c.y)), 3);
		// Every y of the layout centred with RemoveAdd false lies 89 above the same tile centred
		// with it true.
		Assert.All(Enumerable.Range(0, 36), i => Assert.Equal(p.coords[i].y + 89f, q.coords[i].y, 3));
	}

	[Theory]
	[InlineData(GlobalVariables.enumDifficulty.Easy)]
	[InlineData(GlobalVariables.enumDifficulty.Medium)]
	[InlineData(GlobalVariables.enumDifficulty.Hard)]
	public void EachDifficultyDealsPairs(GlobalVariables.enumDifficulty difficulty)
	{
		StartGame("Dragon", difficulty);
		// Same grouping as FreePairs: flowers and seasons each count as one id.
		Func<int, int> group = id => id >= 30 && id < 34 ? 1000 : (id >= 34 && id < 38 ? 1001 : id);
		Assert.All(Tiles, t => Assert.InRange(t.TileID, 0, 41));
		// Each id group must hold an even count so the deal can be played out in pairs.
		Assert.All(Tiles.GroupBy(t => group(t.TileID)), g => Assert.True(g.Count() % 2 == 0, "id " + g.Key + " x" + g.Count()));
		Assert.True(Main.hasMatch());
	}

	[Fact]
	public void RandomDealFillsEveryPlaceAndRandomOrderMayKeepAnElement()
	{
		StartGame("Dragon");   // 144 places: the fallback deal gives each one an id
		// randomShuffle is private, so it is fetched by reflection and called with an argument of
		// 10.
		System.Reflection.MethodInfo randomShuffle = typeof(MainScript).GetMethod("randomShuffle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		for (int k = 0; k < 5; k++)
		{
			randomShuffle.Invoke(Main, new object[] { 10 });
			Assert.All(Tiles, t => Assert.InRange(t.TileID, 0, 41));
		}

		HashSet<string> orders = new HashSet<string>();
		// Shuffles a three-element array 100 times and collects the orders.
		for (int k = 0; k < 100; k++)
			orders.Add(string.Join(",", Common.RandomizeIntArray(new[] { 0, 1, 2 })));
		// All 3! = 6 orders turn up, including ones that leave an element in place.
		Assert.Equal(6, orders.Count);
	}

	[Fact]
	public void HasMatchCountsFreePairs()
	{
		StartGame("Bridge");
		DealWithoutMatch();
		Assert.Equal("0", Main.matcheLabels[0].text);
		List<TileScript> free = Tiles.Where(t => t.isFree()).ToList();
		// free[1] copies free[0]'s id, which makes one pair.
		free[1].TileID = free[0].TileID;
		// 30 and 33 are both flowers, which makes a second pair, so the label reads 2.
		free[3].TileID = 30;
		free[2].TileID = 33;
		Assert.True(Main.hasMatch());
		Assert.Equal("2", Main.matcheLabels[0].text);
	}
}
