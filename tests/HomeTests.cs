/*
 * Drives Home, Loading, the table list and the rate prompt through the host's scenes, then checks
 * TableList's sorts, TableData and the table of the day directly. Each test begins with
 * TestKit.Fresh. OpenTableList loads Home, marks the tutorial as seen, lets prepare change the
 * preferences and loads Home again so the scene picks them up, then clicks Play and waits for
 * rows. Rows reads the landscape grid, whose first row is the table of the day, so the sort checks
 * skip it. SeedStats gives every table different values per difficulty so each sort gives a
 * distinct order, and Ordered restates each sort's rule for comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Home, the table list, Loading and ask-for-rate (issue 4), through the host's scenes: first the
// jobs as a player meets them, then TableList's sorts, TableData and the table of the day.
public class HomeTests
{
	public HomeTests()
	{
		TestKit.Fresh();
	}

	// ---- helpers ----

	static GlobalVariables G { get { return GlobalVariables.instance; } }

	/// <summary>
	/// Looked up on every access, because loading Home again replaces the object.
	/// </summary>
	static MainHome Home { get { return GameObject.Find("Home").GetComponent<MainHome>(); } }

	static TableList List { get { return GameObject.Find("ListTable").GetComponent<TableList>(); } }

	static void Escape()
	{
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
	}

	static void Idle()
	{
		// Waits until Home has no animation running and its table selection interface is assigned,
		// then lets 0.3 seconds pass.
		TestKit.RunUntil(() => !Home.playingAnim && Home.SelectTableUI != null);
		EngineHost.Run(0.3f);
	}

	/// <summary>The shown rows of the landscape list, top first: the table ids.</summary>
	static List<string> Rows()
	{
		// Index 0 is the landscape scroll view.
		Transform grid = Home.scrollviews[0].grid.transform;
		List<string> rows = new List<string>();
		for (int i = 0; i < grid.childCount; i++)
			rows.Add(grid.GetChild(i).GetComponent<TableSelection>().nameLabel.text);
		return rows;
	}

	/// <summary>Home with the tutorial seen, at the table list (stats set by prepare first).</summary>
	static void OpenTableList(Action prepare = null)
	{
		TestKit.Load("Home");
		G.firstTuto.val = false;
		if (prepare != null)
		{
			prepare();
			// Home is loaded again so the scene reads the preferences prepare has just set.
			TestKit.Load("Home");
		}
		Idle();
		TestKit.Click("Play");
		// Waits for the list to be filled, not just shown.
		TestKit.RunUntil(() => Home.SelectTableUI.activeSelf && !Home.playingAnim && Rows().Count > 0);
		EngineHost.Run(0.3f);
	}

	static string Id(string atlasName) { return atlasName.Replace(".mhx", string.Empty); }

	static List<string> Ids() { return SceneKit.TableNames().Select(Id).ToList(); }

	/// <summary>Stars, records, plays and last plays that differ per table and difficulty.</summary>
	static void SeedStats()
	{
		List<string> ids = Ids();
		for (int i = 0; i < ids.Count; i++)
		{
			string t = ids[i];
			// Easy stars run 0, 1, 2, 3 and hard stars run the other way (table 0: easy 0, hard
			// 3), so a sort by stars gives different orders per difficulty.
			G.starsEasy[t] = i % 4;
			G.starsHard[t] = 3 - i % 4;
			// Every third table has 0, which stands for no record, and the others get different
			// times.
			G.recordEasy[t] = i % 3 == 0 ? 0 : 100 + (ids.Count - i) * 7;
			G.recordHard[t] = i % 3 == 0 ? 0 : 100 + i * 7;
			G.timesTableBeenPlayedEasy[t] = i * 2 % 5;
			G.timesTableBeenPlayedHard[t] = (ids.Count - i) % 5;
			// Easy days repeat across tables and hard days count backwards one per table, so both
			// kinds of last-played sort are tested.
			G.lastPlayedEasy[t] = new DateTime(2026, 1, 1).AddDays(i * 3 % 7);
			G.lastPlayedHard[t] = new DateTime(2026, 1, 1).AddDays(-i);
		}
	}

	// ---- jobs ----

	[Fact]
	public void FirstPlayOpensTheTutorialThroughLoading()
	{
		TestKit.Load("Home");
		Idle();
		TestKit.Click("Play");
		// Play goes to Loading first; on a first play, Loading then opens the tutorial and
		// firstTuto is cleared.
		Assert.Equal("Loading", Application.loadedLevelName);
		TestKit.RunUntil(() => Application.loadedLevelName == "Tutorial");
		Assert.False(G.firstTuto.val);
	}

	[Fact]
	public void LaterPlayOpensTheTableListAtTheSavedDifficultyAndSort()
	{
		OpenTableList(() =>
		{
			G.currentDifficulty.val = GlobalVariables.enumDifficulty.Hard;
			G.sortingPref.val = GlobalEnums.enumSorting.Alphabetical;
		});
		Assert.False(Home.HomeUI.activeSelf);
		Assert.Equal("btn_hard_on", Home.HardButtonL.GetComponent<UISprite>().spriteName);
		List<string> rows = Rows();
		Assert.Equal(Ids().Count, rows.Count);
		// The first row is the table of the day; the others follow current-culture alphabetical
		// order.
		Assert.Equal(rows.Skip(1).OrderBy(r => r, StringComparer.CurrentCulture), rows.Skip(1));

		// the list fades in from transparent
		UIPanel panel = Home.scrollviews[0].GetComponent<UIPanel>();
		// Plays the list's tween backwards; one frame in, the panel is partly transparent, and
		// after 0.3 seconds it is fully shown.
		Home.scrollviews[0].GetComponent<TableTween>().StartOnlyBackward();
		EngineHost.Frame();
		Assert.InRange(panel.alpha, 0.01f, 0.5f);
		EngineHost.Run(0.3f);
		Assert.Equal(1f, panel.alpha);
	}

	[Fact]
	public void SortAndDifficultyButtonsRefreshTheList()
	{
		OpenTableList(SeedStats);
		TestKit.Click("SortStars");
		TestKit.RunUntil(() => G.sortingPref.val == GlobalEnums.enumSorting.Stars);
		EngineHost.Run(1f);
		List<string> easy = Rows();
		// Row labels are the ids in upper case, so each is matched back to its id to read its
		// stars.
		List<int> easyStars = easy.Skip(1).Select(r => G.starsEasy[Ids().First(i => i.ToUpperInvariant() == r)]).ToList();
		Assert.Equal(easyStars.OrderByDescending(s => s), easyStars);

		TestKit.Click("DifHard");
		EngineHost.Run(1f);
		Assert.Equal(GlobalVariables.enumDifficulty.Hard, G.currentDifficulty.val);
		List<int> hardStars = Rows().Skip(1).Select(r => G.starsHard[Ids().First(i => i.ToUpperInvariant() == r)]).ToList();
		Assert.Equal(hardStars.OrderByDescending(s => s), hardStars);
		// The hard stars reverse the easy pattern, so switching difficulty must change the rows.
		Assert.NotEqual(easy, Rows());
	}

	[Fact]
	public void TableOfTheDayComesFirstAndNewTablesAreMarked()
	{
		OpenTableList();
		Transform grid = Home.scrollviews[0].grid.transform;
		TableSelection first = grid.GetChild(0).GetComponent<TableSelection>();
		// The first row is the week's table for the current day, and only it carries the mark.
		Assert.Equal(G.weekTables[G.currentDay.val].ToUpperInvariant(), first.nameLabel.text);
		Assert.True(first.tableOfTheDayMark.activeSelf);
		int marked = 0, fresh = 0;
		for (int i = 0; i < grid.childCount; i++)
		{
			TableSelection row = grid.GetChild(i).GetComponent<TableSelection>();
			marked += row.tableOfTheDayMark.activeSelf ? 1 : 0;
			fresh += row.newMark.activeSelf ? 1 : 0;
		}
		Assert.Equal(1, marked);
		// Exactly the tables listed in NewTablesName show the new mark.
		Assert.Equal(List.NewTablesName.Length, fresh);
	}

	[Fact]
	public void ChoosingATableStartsItsGameThroughLoading()
	{
		OpenTableList();
		// The third row (child 2) must give position 3, which shows the position counts from 1.
		TableSelection row = Home.scrollviews[0].grid.transform.GetChild(2).GetComponent<TableSelection>();
		string id = row.gameObject.name;
		TestKit.Click(id);
		Assert.Equal(id + ".mhx", G.TableName);
		Assert.Equal(id, G.TableID);
		Assert.Equal(3, G.TablePosition);
		Assert.False(G.isTableOfTheDay);
		// Choosing a table stamps today as its last play at the current difficulty.
		Assert.Equal(DateTime.Now.Date, G.lastPlayedEasy[id].Date);
		TestKit.RunUntil(() => Application.loadedLevelName == "Game");
	}

	[Fact]
	public void BackWalksBackAndQuitAsksThenQuits()
	{
		OpenTableList();
		Escape();
		TestKit.RunUntil(() => Home.HomeUI.activeSelf && !Home.playingAnim);
		Assert.False(Home.SelectTableUI.activeSelf);

		Escape();
		TestKit.RunUntil(() => Home.QuitUI.activeSelf && !Home.playingAnim);
		TestKit.Click("QuitNo");
		TestKit.RunUntil(() => Home.HomeUI.activeSelf && !Home.playingAnim);
		// QuitNo returns to Home without quitting.
		Assert.False(EngineHost.QuitRequested);

		Escape();
		TestKit.RunUntil(() => Home.QuitUI.activeSelf && !Home.playingAnim);
		TestKit.Click("QuitYes");
		TestKit.RunUntil(() => EngineHost.QuitRequested);
	}

	[Fact]
	public void LoadingGoesToTheSceneAskedElseHome()
	{
		// With no scene asked, Loading goes on to Home.
		TestKit.Load("Loading");
		TestKit.RunUntil(() => Application.loadedLevelName == "Home");
		G.currentLoadingScene = "Tutorial";
		Application.LoadLevel("Loading");
		TestKit.RunUntil(() => Application.loadedLevelName == "Tutorial");
		// Loading clears the request once it has used it.
		Assert.Equal(string.Empty, G.currentLoadingScene);
	}

	[Fact]
	public void TutorialsOkOpensHomeOnTheTableList()
	{
		TestKit.Load("Home");
		G.firstTuto.val = false;
		G.currentDifficulty.val = GlobalVariables.enumDifficulty.Medium;
		// gotoselect makes Home open on the table list at the saved difficulty; it is cleared
		// afterwards.
		G.gotoselect = true;
		TestKit.Load("Home");
		TestKit.RunUntil(() => Rows().Count > 0);
		Assert.True(Home.SelectTableUI.activeSelf);
		Assert.Equal("btn_medium_on", Home.MediumButtonL.GetComponent<UISprite>().spriteName);
		Assert.False(G.gotoselect);
	}

	[Fact]
	public void AskForRateCountsLaunchesAndShowsOnTheTenth()
	{
		TestKit.Load("Home");
		// The launch counter reads 1 after each load of Home shown here, with no prompt.
		Assert.Equal(1, G.lastShowAskLaunch.val);
		TestKit.Load("Home");
		Assert.Equal(1, G.lastShowAskLaunch.val);
		Assert.Null(UnityEngine.Object.FindObjectOfType<Ask4RateScript>());

		// At 9, the next launch shows the prompt and resets the counter to 0.
		G.lastShowAskLaunch.val = 9;
		TestKit.Load("Home");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<Ask4RateScript>());
		Assert.Equal(0, G.lastShowAskLaunch.val);
		EngineHost.Run(0.5f);
		TestKit.Click("AskClose");
		TestKit.RunUntil(() => UnityEngine.Object.FindObjectOfType<Ask4RateScript>() == null);
		// Closing the prompt keeps it enabled for later.
		Assert.True(G.showAskForRate.val);
	}

	[Fact]
	public void AskForRateNeverAgainAndYes()
	{
		TestKit.Load("Home");
		G.lastShowAskLaunch.val = 9;
		TestKit.Load("Home");
		EngineHost.Run(0.5f);
		int logged = AndroidDevice.Device.Log.Count;
		TestKit.Click("AskYes");
		// Yes opens the store page for the package in the device's browser.
		TestKit.RunUntil(() => AndroidDevice.Device.Log.Skip(logged).Any(l => l.Contains("browser: market://details?id=" + SceneKit.PackageName)));
		// After the app pauses for the browser, the prompt is turned off for good.
		EngineHost.ApplicationPause(true);
		Assert.False(G.showAskForRate.val);
		TestKit.RunUntil(() => UnityEngine.Object.FindObjectOfType<Ask4RateScript>() == null);

		G.showAskForRate.val = true;
		G.lastShowAskLaunch.val = 9;
		TestKit.Load("Home");
		EngineHost.Run(0.5f);
		TestKit.Click("AskNeverAgain");
		Assert.False(G.showAskForRate.val);
		TestKit.RunUntil(() => UnityEngine.Object.FindObjectOfType<Ask4RateScript>() == null);
	}

	[Fact]
	public void LabelsShowTheEnglishStrings()
	{
		TestKit.Load("Home");
		UILabel play = Commands.FindTarget("Play").GetComponentInChildren<UILabel>();
		Assert.Equal(TextManager.translate["res_play"].ToUpper(), play.text);
	}

	[Fact]
	public void LabelsUseTheSystemFontForTheLanguagesItsFontLacks()
	{
		System.Globalization.CultureInfo ui = System.Globalization.CultureInfo.CurrentUICulture;
		// The Russian culture is in force only while Home loads, and finally restores it for the
		// later tests.
		System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("ru-RU");
		try
		{
			TestKit.Load("Home");
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentUICulture = ui;
		}
		UILabel play = Commands.FindTarget("Play").GetComponentInChildren<UILabel>();
		Assert.Same(FontManager.Instance.SystemFont, play.trueTypeFont);
		Assert.Same(FontManager.Instance.SystemFont.material, play.material);
	}

	// ---- rules ----

	[Fact]
	public void EachSortPutsTheTableOfTheDayFirst()
	{
		TestKit.Load("Home");
		SeedStats();
		// The fifth table is forced to be the table of the day, and Init rebuilds the list.
		string day = Ids()[4];
		G.weekTables[G.currentDay.val] = day;
		TableList list = List;
		list.Init();
		foreach (GlobalVariables.enumDifficulty d in Enum.GetValues(typeof(GlobalVariables.enumDifficulty)))
		{
			G.currentDifficulty.val = d;
			foreach (GlobalEnums.enumSorting s in Enum.GetValues(typeof(GlobalEnums.enumSorting)))
			{
				list.ChangeSort(s);
				// For every difficulty and sort, the table of the day comes first and the others
				// follow once each in the sort's order.
				Assert.Equal(day + ".mhx", list[0].name);
				List<TableData> rest = Enumerable.Range(1, list.Count() - 1).Select(i => list[i]).ToList();
				Assert.Equal(Ids().Count - 1, rest.Select(t => t.name).Distinct().Count());
				Assert.True(Ordered(rest, s), s + " / " + d);
			}
		}
	}

	static bool Ordered(List<TableData> rows, GlobalEnums.enumSorting s)
	{
		for (int i = 1; i < rows.Count; i++)
		{
			TableData a = rows[i - 1], b = rows[i];
			bool ok = true;
			switch (s)
			{
				// Alphabetical order must be strict, since names never repeat.
				case GlobalEnums.enumSorting.Alphabetical: ok = a.name.CompareTo(b.name) < 0; break;
				case GlobalEnums.enumSorting.MostPlayed: ok = a.timePlayed >= b.timePlayed; break;
				// A best time of 0 means no record and sorts last. For example, a = 120 before b =
				// 0 passes, but a = 0 before b = 120 fails.
				case GlobalEnums.enumSorting.BestTime: ok = b.bestTime == 0 || (a.bestTime != 0 && a.bestTime <= b.bestTime); break;
				case GlobalEnums.enumSorting.Stars: ok = a.rate >= b.rate; break;
				case GlobalEnums.enumSorting.LastPlayed: ok = a.lastPlayed >= b.lastPlayed; break;
			}
			if (!ok)
				return false;
		}
		return true;
	}

	[Fact]
	public void TableDataReadsTheCurrentDifficulty()
	{
		TestKit.Load("Home");
		string t = Ids()[0];
		G.starsEasy[t] = 1; G.starsMedium[t] = 2; G.starsHard[t] = 3;
		G.recordEasy[t] = 50; G.recordMedium[t] = 60; G.recordHard[t] = 70;
		G.timesTableBeenPlayedEasy[t] = 4; G.timesTableBeenPlayedMedium[t] = 5; G.timesTableBeenPlayedHard[t] = 6;
		G.lastPlayedMedium[t] = new DateTime(2026, 3, 4);
		TableData data = new TableData { name = t + ".mhx" };
		G.currentDifficulty.val = GlobalVariables.enumDifficulty.Easy;
		// TableData reads the value for the current difficulty on every access, so the same object
		// changes with the setting.
		Assert.Equal(new object[] { 1, 50f, 4 }, new object[] { data.rate, data.bestTime, data.timePlayed });
		G.currentDifficulty.val = GlobalVariables.enumDifficulty.Medium;
		Assert.Equal(new object[] { 2, 60f, 5 }, new object[] { data.rate, data.bestTime, data.timePlayed });
		Assert.Equal(new DateTime(2026, 3, 4), data.lastPlayed);
		G.currentDifficulty.val = GlobalVariables.enumDifficulty.Hard;
		Assert.Equal(new object[] { 3, 70f, 6 }, new object[] { data.rate, data.bestTime, data.timePlayed });
	}

	[Fact]
	public void TableOfTheDayChangesOnlyOnANewDayAndNeverRepeatsInAWeek()
	{
		TestKit.Load("Home");
		int day = G.currentDay.val;
		string today = G.weekTables[day];
		Assert.False(string.IsNullOrEmpty(today));
		for (int i = 0; i < 5; i++)
			Home.SetTableOfTheDay();
		Assert.Equal(day, G.currentDay.val);
		Assert.Equal(today, G.weekTables[day]);

		// every table can be drawn, the last one too
		List<string> drawn = new List<string>();
		for (int n = 0; n < 30; n++)
		{
			// Setting the last change to yesterday makes the next call a new day.
			G.lastSettingTableDay.val = DateTime.Now.AddDays(-1);
			Home.SetTableOfTheDay();
			// The day moves on by one modulo 7. For example, day 5 after three new days becomes (5
			// + 3) % 7 = 1.
			Assert.Equal((day + n + 1) % 7, G.currentDay.val);
			List<string> week = Enumerable.Range(0, 7).Select(i => G.weekTables[i]).Where(w => !string.IsNullOrEmpty(w)).ToList();
			// No table appears twice among the week's tables.
			Assert.Equal(week.Count, week.Distinct().Count());
			drawn.Add(G.weekTables[G.currentDay.val]);
		}
		// Over 30 draws the last table must come up, so the draw reaches the end of the list.
		Assert.Contains(Id(SceneKit.TableNames().Last()), drawn);
	}
}
