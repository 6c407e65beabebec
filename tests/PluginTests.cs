/*
 * Tests the bridge between the device and the game. Binary callbacks arrive as Base64 text, are
 * decoded by RawStreamReader inside PrivateHandler, and are handed to the static
 * PrivateHandler.handler, which several tests replace with a Recorder so the decoded arguments can
 * be checked directly. The remaining tests drive PluginScript, InAppManager, AchievementsManager
 * and CloudManager, then check either the lines the device writes to Device.Log or the values left
 * in GlobalVariables. Device callbacks are queued and only delivered when the engine runs a frame,
 * so the tests step EngineHost explicitly. Static state (DeviceBilling.TestPaid,
 * PrivateHandler.handler and the engine reset by TestKit.Fresh) is reset around each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AndroidDevice;
using AndroidPlugin;
using UnityEngine;
using Xunit;

// The plug-in bridge (issue 5): callbacks decoded by PrivateHandler/RawStreamReader, PluginScript's
// hand-overs to the device stand-in, cloud save, remove-ads billing and the licence, achievements.
public class PluginTests : IDisposable
{
	// Records every callback PrivateHandler hands on, with its decoded arguments.
	class Recorder : AndroidPlugin.EventHandler
	{
		/// <summary>
		/// Holds the name of every call in arrival order, so a test can check both which callbacks
		/// ran and the order they ran in.
		/// </summary>
		public readonly List<string> calls = new List<string>();
		/// <summary>
		/// Holds the arguments of the latest call only; a callback with no arguments sets it to an
		/// empty array, because params packs nothing into a zero-length array.
		/// </summary>
		public object[] last;
		void On(string name, params object[] args) { calls.Add(name); last = args; }
		public override void Zalrivia_AppOfTheDayReady(string key) { On("AppOfTheDayReady", key); }
		public override void Inapp_onBillingSupported(string yesNo) { On("BillingSupported", yesNo); }
		public override void Inapp_onEmptyOrder() { On("EmptyOrder"); }
		public override void Inapp_onItemPurchaseOK(string itemId) { On("PurchaseOK", itemId); }
		public override void Inapp_onItemPurchaseNOK(string itemId) { On("PurchaseNOK", itemId); }
		public override void Inapp_onItemPurchaseRefunded(string itemId) { On("Refunded", itemId); }
		public override void Adskit_onVideoReward(int index) { On("VideoReward", index); }
		public override void GameServices_onSignInSucceeded() { On("SignInSucceeded"); }
		public override void GameServices_onStateConflict(int k, string v, byte[] l, byte[] s) { On("StateConflict", k, v, l, s); }
		public override void GameServices_onStateLoaded(int st, int k, byte[] d) { On("StateLoaded", st, k, d); }
		public override void GameServices_onAchievementsLoaded(int st, List<GameServices.Achievements.Achievement> d) { On("AchievementsLoaded", st, d); }
		public override void GameServices_onQuestCompleted(GameServices.Quests.Quest q) { On("QuestCompleted", q); }
		public override void GameServices_onQuestEventResult(int st, List<GameServices.Events.Event> d) { On("QuestEventResult", st, d); }
		public override void GameServices_onQuestsClicked(GameServices.Quests.Quest q) { On("QuestsClicked", q); }
		public override void GameServices_onQuestsLoaded(int st, List<GameServices.Quests.Quest> d) { On("QuestsLoaded", st, d); }
		public override void GameServices_onSnapshotLoaded(byte[] d) { On("SnapshotLoaded", d); }
		public override void GameServices_onRequestRemoved(string id) { On("RequestRemoved", id); }
		public override void GameServices_onRequestReceived(GameServices.Requests.GameRequest r) { On("RequestReceived", r); }
		public override void GameServices_onRequestSent(int result) { On("RequestSent", result); }
		public override void GameServices_onRequestUpdated(List<GameServices.Requests.GameRequest> r) { On("RequestUpdated", r); }
		public override void GameServices_onLeaderboardsScoresLoaded(int st, List<GameServices.Leaderboards.Score> s) { On("ScoresLoaded", st, s); }
		public override void Core_onAlertsLoaded(List<Alerts.Alert> a) { On("AlertsLoaded", a); }
		public override void GameServices_onNearbyMessage(byte[] d) { On("NearbyMessage", d); }
		public override void GameServices_onNearbyStatusChanged(GameServices.Nearby.Status s) { On("NearbyStatus", s); }
	}

	/// <summary>
	/// xUnit creates a new class instance for each test, so each test gets its own Recorder and no
	/// calls carry over between tests.
	/// </summary>
	readonly Recorder rec = new Recorder();
	PrivateHandler handler;

	public PluginTests()
	{
		// TestPaid is static, so it is cleared before each test as well as after it; a purchase
		// flag left set elsewhere cannot make billing succeed here.
		DeviceBilling.TestPaid = false;
	}

	public void Dispose()
	{
		DeviceBilling.TestPaid = false;
		// The handler is static and would outlive this test; clearing it keeps this Recorder from
		// receiving callbacks meant for the next test.
		PrivateHandler.handler = null;
	}

	// A new device and an empty engine (no scene loaded).
	static void NewDevice()
	{
		TestKit.Fresh();
	}

	PrivateHandler Handler()
	{
		NewDevice();
		// The object name matches the target that appears in UnitySendMessage calls and in the
		// device's "-> AndroidEventHandler." log lines.
		handler = new GameObject("AndroidEventHandler").AddComponent<PrivateHandler>();
		// This is set after the component is added and replaces any handler the fresh engine
		// installed, so decoded callbacks reach the Recorder.
		PrivateHandler.handler = rec;
		return handler;
	}

	/// <summary>
	/// A Wire appends payload fields in order, and Base64() produces the text form that the
	/// callbacks receive.
	/// </summary>
	static Wire W() { return new Wire(); }

	static Wire Quest(Wire w, string id, GameServices.Quests.Quest.State state)
	{
		// Writes one quest in the order the decoder reads it: id, name, description, an int, the
		// state, a flag, and three longs, of which the third comes back as acceptedTimeStamp. Then
		// come the current milestone's id, event id, state, two longs and reward bytes. Because it
		// appends to w, several quests can follow a count.
		return w.Str(id).Str("name " + id).Str("desc").Int(7).Int((int)state).Bool(true).Long(1L).Long(2L).Long(3L)
			.Str("m-" + id).Str("ev").Int((int)GameServices.Quests.Milestone.State.STATE_CLAIMED).Long(10L).Long(4L).Bytes(new byte[] { 9 });
	}

	static Wire Request(Wire w, string id, bool mine)
	{
		// Writes one request: status, type, id, two timestamps (the second comes back as
		// expirationTimestamp), data bytes and the mine flag. Like Quest, it appends to w so that
		// lists can be built.
		return w.Int((int)GameServices.Requests.Status.STATUS_ACCEPTED).Int((int)GameServices.Requests.Type.TYPE_WISH).Str(id)
			.Long(100L).Long(200L).Bytes(new byte[] { 1, 2 }).Bool(mine);
	}

	// ---- RawStreamReader ----

	[Fact]
	public void RawStreamReader_reads_little_endian_and_empty_values()
	{
		// Traced byte by byte: 01 02 read little-endian is 1 + 2×256 = 513. The next eight bytes
		// give 1 + 2^32 = 4294967297. FE FF FF FF is the int -2, used as a string length. The four
		// zero bytes are a byte-array length, and the final 2 is nonzero, so it reads as true.
		using (RawStreamReader r = new RawStreamReader(new byte[] { 0x01, 0x02, 1, 0, 0, 0, 1, 0, 0, 0, 0xFE, 0xFF, 0xFF, 0xFF, 0, 0, 0, 0, 2 })) {
			Assert.Equal(513, r.ReadInt16());
			Assert.Equal(4294967297L, r.ReadInt64());
			Assert.Equal(string.Empty, r.ReadString());   // length -2
			Assert.Null(r.ReadByteArray());                // length 0
			Assert.True(r.ReadBoolean());
		}
		// The string declares 10 bytes, but none follow, so reading runs past the end instead of
		// returning a short string.
		using (RawStreamReader r = new RawStreamReader(W().Int(10).Base64()))
			Assert.Throws<EndOfStreamException>(() => r.ReadString());
		// The string constructor decodes the Base64 immediately, so malformed text fails at
		// construction, before any read.
		Assert.Throws<FormatException>(() => new RawStreamReader("not base64!"));
	}

	// ---- PrivateHandler: each payload kind ----

	[Fact]
	public void State_payloads_decode_with_zero_lengths_as_null()
	{
		PrivateHandler h = Handler();
		h.GameServices_onStateLoaded(W().Int(0).Int(3).Bytes(new byte[] { 5, 6 }).Base64());
		Assert.Equal(new object[] { 0, 3, new byte[] { 5, 6 } }, rec.last);
		// A zero length decodes to null, not to an empty array.
		h.GameServices_onStateLoaded(W().Int(2002).Int(0).Bytes(null).Base64());
		Assert.Equal(new object[] { 2002, 0, null }, rec.last);
		// The trailing length of -1 for the second array also decodes to null, and no bytes follow
		// it.
		h.GameServices_onStateConflict(W().Int(1).Str("v2").Bytes(new byte[] { 1 }).Int(-1).Base64());
		Assert.Equal(new object[] { 1, "v2", new byte[] { 1 }, null }, rec.last);
		// A snapshot payload is a single byte array, and its content survives the round trip
		// unchanged.
		h.GameServices_onSnapshotLoaded(W().Bytes(Encoding.UTF8.GetBytes("snap")).Base64());
		Assert.Equal("snap", Encoding.UTF8.GetString((byte[])rec.last[0]));
		h.GameServices_onNearbyMessage(W().Bytes(null).Base64());
		Assert.Null(rec.last[0]);
	}

	[Fact]
	public void Achievements_read_steps_only_for_incremental_and_stop_at_end_of_data()
	{
		PrivateHandler h = Handler();
		// Status 0 and a count of 3, but only two achievements follow. The standard one (type 0)
		// ends at its state field, while the incremental one (type 1) carries the total and then
		// the current steps, 10 and 4.
		Wire w = W().Int(0).Int(3)
			.Str("std").Str("Standard").Str("d").Int(0).Int((int)GameServices.Achievements.Achievement.State.STATE_UNLOCKED)
			.Str("inc").Str("Incremental").Str("d").Int(1).Int((int)GameServices.Achievements.Achievement.State.STATE_REVEALED).Int(10).Int(4);
		h.GameServices_onAchievementsLoaded(w.Base64());
		List<GameServices.Achievements.Achievement> list = (List<GameServices.Achievements.Achievement>)rec.last[1];
		Assert.Equal(2, list.Count);   // three declared, two present
		Assert.Equal(GameServices.Achievements.Achievement.Type.TYPE_STANDARD, list[0].type);
		// A standard achievement reads no step fields, so totalSteps stays at its default of 0.
		Assert.Equal(0, list[0].totalSteps);
		Assert.Equal("inc", list[1].id);
		Assert.Equal(10, list[1].totalSteps);
		Assert.Equal(4, list[1].currentSteps);
	}

	[Fact]
	public void Alerts_events_and_quests_decode()
	{
		PrivateHandler h = Handler();
		// Count 1, then a long timestamp and three strings; the third string comes back as
		// trackPage.
		h.Core_onAlertsLoaded(W().Int(1).Long(1700000000000L).Str("Title").Str("Body").Str("page/x").Base64());
		Alerts.Alert alert = ((List<Alerts.Alert>)rec.last[0]).Single();
		Assert.Equal(1700000000000L, alert.time);
		Assert.Equal("page/x", alert.trackPage);

		// The count says 2, but only one event follows; as with achievements, the list ends where
		// the data ends and holds the single event of value 5.
		h.GameServices_onQuestEventResult(W().Int(2).Str("e1").Str("n").Str("d").Long(5L).Base64());
		Assert.Equal(0, rec.last[0]);   // no status in this payload
		Assert.Equal(5L, ((List<GameServices.Events.Event>)rec.last[1]).Single().value);

		// A quest callback carries one quest with no count, and the milestone fields fill
		// currentMilestone.
		h.GameServices_onQuestCompleted(Quest(W(), "q1", GameServices.Quests.Quest.State.STATE_COMPLETED).Base64());
		GameServices.Quests.Quest q = (GameServices.Quests.Quest)rec.last[0];
		Assert.Equal(GameServices.Quests.Quest.State.STATE_COMPLETED, q.state);
		Assert.Equal(3L, q.acceptedTimeStamp);
		Assert.Equal("m-q1", q.currentMilestone.milestoneId);
		Assert.Equal(new byte[] { 9 }, q.currentMilestone.reward);

		h.GameServices_onQuestsClicked(Quest(W(), "q2", GameServices.Quests.Quest.State.STATE_OPEN).Base64());
		Assert.Equal("QuestsClicked", rec.calls.Last());
		Assert.Equal(GameServices.Quests.Quest.State.STATE_OPEN, ((GameServices.Quests.Quest)rec.last[0]).state);
		// Status 7 and count 2, followed by quests "a" and "b"; because the Quest calls are
		// nested, "a" is written first.
		h.GameServices_onQuestsLoaded(Quest(Quest(W().Int(7).Int(2), "a", GameServices.Quests.Quest.State.STATE_OPEN), "b", GameServices.Quests.Quest.State.STATE_UPCOMING).Base64());
		Assert.Equal(7, rec.last[0]);
		Assert.Equal(new[] { "a", "b" }, ((List<GameServices.Quests.Quest>)rec.last[1]).Select(x => x.id));
	}

	[Fact]
	public void Requests_and_scores_use_16_bit_counts()
	{
		PrivateHandler h = Handler();
		// This count is a 16-bit Short, unlike the Int counts elsewhere; writing an Int here would
		// shift every field after it. It declares 5, but only two requests follow, and the list
		// holds those two.
		h.GameServices_onRequestUpdated(Request(Request(W().Short(5), "r1", true), "r2", false).Base64());
		List<GameServices.Requests.GameRequest> reqs = (List<GameServices.Requests.GameRequest>)rec.last[0];
		Assert.Equal(new[] { "r1", "r2" }, reqs.Select(r => r.requestId));
		Assert.True(reqs[0].mine);
		Assert.Equal(GameServices.Requests.Type.TYPE_WISH, reqs[1].type);

		// A single received request is sent without a count.
		h.GameServices_onRequestReceived(Request(W(), "r3", false).Base64());
		Assert.Equal(200L, ((GameServices.Requests.GameRequest)rec.last[0]).expirationTimestamp);

		// Status as Int, count as Short (1), six strings, a long and the mine flag. The third
		// string comes back as scoreHolderDisplayName.
		h.GameServices_onLeaderboardsScoresLoaded(W().Int(0).Short(1).Str("1").Str("4200").Str("Ann").Str("hi").Str("ic").Str("tag").Long(9L).Bool(true).Base64());
		GameServices.Leaderboards.Score s = ((List<GameServices.Leaderboards.Score>)rec.last[1]).Single();
		Assert.Equal("Ann", s.scoreHolderDisplayName);
		Assert.True(s.mine);
	}

	[Fact]
	public void Plain_payloads_pass_through_and_numbers_parse_only_with_a_handler()
	{
		PrivateHandler h = Handler();
		// Plain-text callbacks pass their string on as-is, with no Base64 decoding.
		h.Inapp_onItemPurchaseNOK("item.x");
		Assert.Equal("item.x", rec.last[0]);
		h.GameServices_onRequestRemoved("req-1");
		Assert.Equal("req-1", rec.last[0]);
		// Numeric callbacks parse the decimal text into an int before passing it on.
		h.GameServices_onRequestSent("3");
		Assert.Equal(3, rec.last[0]);
		// A C# enum cast accepts values outside the declared members, so 7 is passed on rather
		// than rejected.
		h.GameServices_onNearbyStatusChanged("7");   // not in the enum
		Assert.Equal((GameServices.Nearby.Status)7, rec.last[0]);
		// With a handler set, non-numeric text fails int parsing with a FormatException.
		Assert.Throws<FormatException>(() => h.Adskit_onVideoReward("x"));

		PrivateHandler.handler = null;
		// With no handler set, the text is never parsed, so no exception is thrown.
		h.Adskit_onVideoReward("x");   // not parsed
		// Binary payloads are still decoded when there is no handler, so a byte-array length of 4
		// with nothing after it throws.
		Assert.Throws<EndOfStreamException>(() => h.GameServices_onSnapshotLoaded(W().Int(4).Base64()));
	}

	[Fact]
	public void Device_callbacks_reach_the_handler_next_frame()
	{
		PrivateHandler h = Handler();
		// Both calls only queue callbacks; nothing reaches the Recorder until a frame runs.
		GameServices.signIn();
		GameServices.AppState.load(0);
		Assert.Empty(rec.calls);
		EngineHost.Frame();
		Assert.Equal(new[] { "SignInSucceeded", "StateLoaded" }, rec.calls);
		Assert.Equal(new object[] { 2002, 0, null }, rec.last);   // signed in, nothing saved yet
	}

	// ---- InAppManager ----

	[Fact]
	public void Encrypt_writes_four_digits_per_char_and_Decrypt_reverses_it()
	{
		// Each character becomes a group of four decimal digits, so "ab" gives the two groups
		// "0096" and "0099".
		Assert.Equal("00960099", InAppManager.Encrypt("ab", "\u0001"));
		string e = InAppManager.Encrypt("removeads", "1234567");
		// Nine characters at four digits each gives 36.
		Assert.Equal(36, e.Length);
		Assert.Equal("removeads", InAppManager.Decrypt(e, "1234567"));
		// Decrypting with a different key does not give back the original text.
		Assert.NotEqual("removeads", InAppManager.Decrypt(e, "7654321"));
	}

	// ---- AchievementsManager ----

	[Fact]
	public void Achievements_send_unlocks_at_100_percent_and_increments_by_id()
	{
		// PluginScript is added next to the manager, one frame runs their start-up, and signing in
		// lets achievement calls reach the device log before the log is cleared.
		NewDevice();
		GameObject go = new GameObject("Managers");
		go.AddComponent<PluginScript>();
		AchievementsManager am = go.AddComponent<AchievementsManager>();
		EngineHost.Frame();
		GameServices.signIn();
		Device.Log.Clear();

		// A single win unlocks one standard achievement and advances four incremental ones by 1
		// each, in this log order.
		am.checkAchievement(GlobalEnums.enumAchievement.WinEasyGame, 1);
		Assert.Equal(new[] {
			"games: achievement unlocked com.renrivan.game.Mahjong3.Easywinner",
			"games: achievement ACHIEVEMENT_ID_EASYROOKIE +1 (1 steps)",
			"games: achievement ACHIEVEMENT_ID_EASYEXPERT +1 (1 steps)",
			"games: achievement ACHIEVEMENT_ID_EASYMASTER +1 (1 steps)",
			"games: achievement ACHIEVEMENT_ID_EASYPROFESSIONAL +1 (1 steps)" }, Device.Log);

		Device.Log.Clear();
		// A count of 5 unlocks the two achievements it reaches; the one at 50% stays locked.
		am.checkAchievement(GlobalEnums.enumAchievement.FinishLayoutOfTheDay, 5);   // 500%, 100%, 50%
		Assert.Equal(new[] {
			"games: achievement unlocked com.renrivan.game.Mahjong3.Fresh",
			"games: achievement unlocked com.renrivan.game.Mahjong3.Superfresh" }, Device.Log);

		Device.Log.Clear();
		am.checkAchievement(GlobalEnums.enumAchievement.LoseGame, 0);   // nothing for 0
		Assert.Empty(Device.Log);

		// From these four asserts, the result is count × 100 / target, truncated and kept between
		// 0 and 100: 1 of 5 gives 20, 7 of 5 caps at 100, -3 floors at 0, and 1 of 3 gives 33.
		Assert.Equal(20, am.getPercent(1, 5));
		Assert.Equal(100, am.getPercent(7, 5));
		Assert.Equal(0, am.getPercent(-3, 5));
		Assert.Equal(33, am.getPercent(1, 3));
	}

	[Fact]
	public void Achievements_advance_by_the_count_and_not_again_for_the_same_totals()
	{
		Home();
		GlobalVariables gv = GlobalVariables.instance;
		// Table ids are sprite names with ".mhx" removed, which is the form of key that
		// finishedTables and finishedinLess1mn use.
		string t = gv.tables_atlas.spriteList[0].name.Replace(".mhx", string.Empty);
		gv.finishedTables[t] = true;
		gv.finishedinLess1mn[t] = true;
		Device.Log.Clear();
		AchievementsManager.Instance.checkAllAchievements();
		AchievementsManager.Instance.checkAllAchievements();   // the same totals: nothing more
		// One finished table advances the finish-all counter by 1, and one fast finish unlocks one
		// achievement and advances three more.
		Assert.Equal(new[] {
			"games: achievement ACHIEVEMENT_ID_FINISHTHEMALL +1 (1 steps)",
			"games: achievement unlocked com.renrivan.game.Mahjong3.Fast",
			"games: achievement ACHIEVEMENT_ID_SUPERFAST +1 (1 steps)",
			"games: achievement ACHIEVEMENT_ID_MEGAFAST +1 (1 steps)",
			"games: achievement ACHIEVEMENT_ID_ULTRAFAST +1 (1 steps)" }, Device.Log);

		Device.Log.Clear();
		// Counted achievements advance by the count passed in, here 3 steps in a single call.
		AchievementsManager.Instance.checkAchievement(GlobalEnums.enumAchievement.CollectedStars, 3);
		Assert.Equal(new[] {
			"games: achievement ACHIEVEMENT_ID_STARSCOLLECTOR +3 (3 steps)",
			"games: achievement ACHIEVEMENT_ID_STARSHUNTER +3 (3 steps)" }, Device.Log);
	}

	// ---- PluginScript hand-overs ----

	[Fact]
	public void Share_rate_and_other_games_hand_on_to_the_device()
	{
		NewDevice();
		PluginScript ps = new GameObject("Plugin").AddComponent<PluginScript>();
		EngineHost.Frame();
		Device.Log.Clear();
		// The device line lists title, subject and message, the reverse of the argument order,
		// followed by the link.
		ps.share("msg", "subj", "title", "http://l");
		ps.rate();
		ps.showOtherGames();
		ps.track("Home/");
		Assert.Equal(new[] {
			"share: \"title\" / \"subj\" / \"msg\" link http://l",
			"browser: market://details?id=com.renrivan.game.mahjong3",
			"zalrivia: other games (store page of the publisher)",
			"track: Home/" }, Device.Log);
	}

	[Fact]
	public void Banner_is_shown_only_while_pub_is_set()
	{
		NewDevice();
		PluginScript ps = new GameObject("Plugin").AddComponent<PluginScript>();
		EngineHost.Frame();
		// pub starts true, so the banner at index 0 is shown.
		ps.showPub(0);
		Assert.True(DeviceAdskit.IsShown(0));
		ps.hidePub(0);
		// The banner is hidden before pub is cleared, so the final assert shows that showPub
		// itself refuses while pub is false.
		ps.pub = false;
		ps.showPub(0);
		Assert.False(DeviceAdskit.IsShown(0));
	}

	// ---- through the scenes ----

	static MainHome Home()
	{
		// Running one second lets the scene objects finish starting up and lets the first launch
		// sign in before the test acts.
		TestKit.Fresh();
		TestKit.Load("Home");
		EngineHost.Run(1f);
		return GameObject.Find("Home").GetComponent<MainHome>();
	}

	/// <summary>
	/// A leaderboard button counts as enabled when its collider accepts clicks.
	/// </summary>
	static bool LeaderboardEnabled(MainHome main) { return main.leaderboardButtons[0].GetComponent<BoxCollider>().enabled; }

	[Fact]
	public void Game_services_screen_signs_out_and_in()
	{
		MainHome main = Home();
		Assert.True(GameServices.isSignedIn());   // the first launch signs in
		TestKit.Click("GooglePlayGameServices");
		EngineHost.Run(1f);
		Assert.True(LeaderboardEnabled(main));
		// The connect button toggles: the first click signs out and disables the leaderboard and
		// achievement colliders, and the second click signs back in.
		TestKit.Click("GameCenterConnexion");
		EngineHost.Run(1f);
		Assert.False(GameServices.isSignedIn());
		Assert.False(LeaderboardEnabled(main));
		Assert.False(main.achievementsButtons[0].GetComponent<BoxCollider>().enabled);
		TestKit.Click("GameCenterConnexion");
		EngineHost.Run(1f);
		Assert.True(LeaderboardEnabled(main));
		Device.Log.Clear();
		TestKit.Click("GameCenterLeaderboard");
		Assert.Contains("games: leaderboards screen", Device.Log);
	}

	[Fact]
	public void Cloud_state_committed_then_loaded_merges_the_best_of_both()
	{
		Home();
		GlobalVariables gv = GlobalVariables.instance;
		string t = gv.tables_atlas.spriteList[0].name.Replace(".mhx", string.Empty);
		gv.nbWinEasyGames.val = 3;
		gv.nbLoseGames.val = 1;
		gv.finishedTables[t] = true;
		gv.recordEasy[t] = 50;
		gv.score.val = 900;
		// Saves the current values as cloud state 0.
		CloudManager.Instance.commitSnapshot();
		Assert.Contains(Device.Log, l => l.StartsWith("games: cloud state #0 saved"));

		// This install is behind on wins, the table and the score, ahead on losses.
		gv.nbWinEasyGames.val = 1;
		gv.nbLoseGames.val = 4;
		gv.finishedTables[t] = false;
		gv.score.val = 100;
		Device.Log.Clear();
		// The load's callback arrives on the next frame, where the states merge. Each counter
		// keeps the larger value (wins 3 over 1, losses 4 over 1, score 900 over 100), and a table
		// finished on either side stays finished.
		GameServices.AppState.load(0);
		EngineHost.Frame();
		Assert.Equal(3, gv.nbWinEasyGames.val);
		Assert.True(gv.finishedTables[t]);
		Assert.Equal(50, gv.recordEasy[t]);
		Assert.Equal(4, gv.nbLoseGames.val);
		Assert.Equal(900, gv.score.val);
		// The merged score is submitted to the leaderboard.
		Assert.Contains("games: score 900 submitted to com.renrivan.game.Majhong3.Leaderboard", Device.Log);
		Assert.Contains(Device.Log, l => l.StartsWith("games: cloud state #0 saved"));   // sent back: it was behind

		// The state sent back now holds 4 losses, so a later load restores 4 even after the local
		// value drops to 0.
		gv.nbLoseGames.val = 0;
		GameServices.AppState.load(0);
		EngineHost.Frame();
		Assert.Equal(4, gv.nbLoseGames.val);
	}

	[Fact]
	public void A_lost_game_sends_its_achievements_and_commits_the_cloud_state()
	{
		Home();
		// A game needs a table, so the first table name is used, with ".mhx" stripped to form the
		// id.
		GlobalVariables.instance.TableName = SceneKit.TableNames()[0];
		GlobalVariables.instance.TableID = GlobalVariables.instance.TableName.Replace(".mhx", string.Empty);
		TestKit.Load("Game");
		Device.Log.Clear();
		// Calling GameLost directly skips play; Run(1f) gives its follow-up work time to finish.
		GameObject.Find("GameRoot").GetComponent<MainScript>().GameLost();
		EngineHost.Run(1f);
		Assert.Equal(1, GlobalVariables.instance.nbLoseGames.val);
		Assert.Contains("games: achievement unlocked com.renrivan.game.Mahjong3.Rookielooser", Device.Log);
		Assert.Contains("games: achievement ACHIEVEMENT_ID_PROFESSIONALLOOSER +1 (1 steps)", Device.Log);
		Assert.Contains(Device.Log, l => l.StartsWith("games: cloud state #0 saved"));
	}

	[Fact]
	public void Sign_in_loads_the_cloud_state_into_the_game()
	{
		Home();
		GlobalVariables.instance.nbWinHardGames.val = 7;
		// The commit saves 7 hard wins, which are then cleared locally, so only a load from the
		// cloud can bring 7 back.
		CloudManager.Instance.commitSnapshot();
		GlobalVariables.instance.nbWinHardGames.val = 0;
		GameServices.signOut();
		// Signing in again triggers the load, and 0.2 seconds covers the queued callbacks.
		GameServices.signIn();
		EngineHost.Run(0.2f);
		Assert.Equal(7, GlobalVariables.instance.nbWinHardGames.val);

		// signed in again during a game (as on resuming): the state loads there too
		TestKit.Load("Game");
		// The Game scene is now loaded, so the load must update GlobalVariables from there.
		GlobalVariables.instance.nbWinHardGames.val = 0;
		GameServices.signOut();
		GameServices.signIn();
		EngineHost.Run(0.2f);
		Assert.Equal(7, GlobalVariables.instance.nbWinHardGames.val);
	}

	[Fact]
	public void Remove_ads_is_refused_and_restore_finds_nothing()
	{
		Home();
		Device.Log.Clear();
		// TestPaid is false, so the device answers the remove-ads purchase with a failure.
		TestKit.Click("RemoveAdd");
		EngineHost.Run(0.2f);
		Assert.Contains("-> AndroidEventHandler.Inapp_onItemPurchaseNOK(com.renrivan.game.mahjong3.removeads)", Device.Log);
		Assert.False(GlobalVariables.instance.RemoveAdd.val);
		Assert.True(PluginScript.Instance.pub);
		// A refused purchase stores no licence under "l".
		Assert.Equal(string.Empty, PlayerPrefs.GetString("l", string.Empty));

		TestKit.Click("Settings");
		EngineHost.Run(1f);
		// Restoring with nothing bought produces the empty-order callback.
		TestKit.Click("Restore");
		EngineHost.Frame();
		Assert.Contains("-> AndroidEventHandler.Inapp_onEmptyOrder()", Device.Log);
		Assert.False(GlobalVariables.instance.RemoveAdd.val);

		// a list longer than the device's local reference table still reaches billing
		Inapp.init(Enumerable.Range(0, 600).Select(i => "item" + i).ToArray());
		// The log line lists every id in order, from item0 through item599.
		Assert.Contains(Device.Log, l => l.StartsWith("billing: items item0, item1, ") && l.EndsWith(", item599"));
	}

	[Fact]
	public void A_paid_purchase_set_by_the_test_turns_ads_off_and_the_licence_holds()
	{
		Home();
		// TestPaid makes the next purchase succeed.
		DeviceBilling.TestPaid = true;
		TestKit.Click("RemoveAdd");
		EngineHost.Run(0.5f);
		Assert.True(GlobalVariables.instance.RemoveAdd.val);
		Assert.False(PluginScript.Instance.pub);
		PluginScript.Instance.showPub(0);
		Assert.False(DeviceAdskit.IsShown(0));

		// Next start: the licence the game saved is checked again.
		PluginScript.Instance.pub = true;
		// checkL reads the saved licence from "l", and a match with the item turns pub off.
		InAppManager.Instance.checkL();
		Assert.False(PluginScript.Instance.pub);

		// A licence that does not decrypt to the item leaves ads on.
		PlayerPrefs.SetString("l", "00010002");
		PluginScript.Instance.pub = true;
		InAppManager.Instance.checkL();
		Assert.True(PluginScript.Instance.pub);
	}

	[Fact]
	public void Refund_callback_undoes_the_purchase()
	{
		Home();
		GlobalVariables.instance.RemoveAdd.val = true;
		// The message is addressed by object name, like the device's own messages, and the frame
		// delivers it.
		EngineHost.UnitySendMessage("AndroidEventHandler", "Inapp_onItemPurchaseRefunded", PluginScript.RemoveAdsId);
		EngineHost.Frame();
		Assert.False(GlobalVariables.instance.RemoveAdd.val);
	}

	[Fact]
	public void Share_button_hands_on_to_the_device()
	{
		Home();
		Device.Log.Clear();
		TestKit.Click("Share");
		EngineHost.Run(1f);
		Assert.Contains(Device.Log, l => l.StartsWith("share: "));
	}

	[Fact]
	public void Plugin_starts_the_bridge_and_zalrivia_once()
	{
		Home();
		// Loading Home creates the bridge object and installs MyEventHandler as the static
		// handler.
		Assert.NotNull(GameObject.Find("AndroidEventHandler"));
		Assert.IsType<MyEventHandler>(PrivateHandler.handler);
		Assert.Equal(1, PlayerPrefs.GetInt("ZALRIVIA_launchCount", 0));
		// Another second of running leaves the count at 1, so it rises once per start, not once
		// per frame.
		EngineHost.Run(1f);
		Assert.Equal(1, PlayerPrefs.GetInt("ZALRIVIA_launchCount", 0));
	}
}
