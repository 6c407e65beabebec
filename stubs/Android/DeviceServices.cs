// Stand-in for the Java classes of the plug-in's online services: up/GameServices (Google Play game
// services: sign-in, achievements, leaderboards, cloud state) and up/Inapp (Google Play billing).
// Sign-in succeeds and is remembered by the install; cloud state bytes per key are kept in files under
// persistentDataPath. Billing answers unpaid; only test code may set DeviceBilling.TestPaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AndroidDevice
{
	/// <summary>
	/// Answers the game's static calls on the two Java classes with printed device lines and
	/// callbacks, keeping achievements and step counts only in memory for the instance's life.
	/// Game-service actions other than sign-in, sign-out and loadState go through Online, so while
	/// signed out they are printed as dropped and change nothing. loadState always replies once,
	/// with a payload of status, key and length-prefixed bytes, zero-length on both failure
	/// statuses.
	/// </summary>
	internal sealed class DeviceGameServices : JavaClass
	{
		// AppStateStatusCodes of the service.
		const int STATUS_OK = 0, STATUS_CLIENT_RECONNECT_REQUIRED = 2, STATUS_STATE_KEY_NOT_FOUND = 2002;

		bool signedIn;
		readonly Dictionary<string, int> steps = new Dictionary<string, int>();
		readonly HashSet<string> unlocked = new HashSet<string>();

		// The account chosen at the first sign-in connects again silently on later starts, until a sign-out.
		static string AccountFile { get { return Path.Combine(Device.Folder, "games_account"); } }
		static string StateFile(int key) { return Path.Combine(Device.Folder, "appstate_" + key + ".bin"); }

		public DeviceGameServices() : base("up/GameServices")
		{
			signedIn = File.Exists(AccountFile);
			Static("isSignedIn", "()Z", a => (object)signedIn);
			Static("signIn", "()V", a => {
				signedIn = true;
				File.WriteAllText(AccountFile, "player");
				Device.Print("games: signed in");
				Device.Send("GameServices_onSignInSucceeded", "");
			});
			Static("signOut", "()V", a => {
				signedIn = false;
				File.Delete(AccountFile);
				Device.Print("games: signed out");
			});
			Static("unlockAchievement", "(Ljava/lang/String;)V", a => {
				if (Online("unlock achievement " + a[0])) {
					unlocked.Add((string)a[0]);
					Device.Print("games: achievement unlocked " + a[0]);
				}
			});
			Static("incrementAchievement", "(Ljava/lang/String;I)V", a => {
				if (Online("increment achievement " + a[0])) {
					int n;
					steps.TryGetValue((string)a[0], out n);
					steps[(string)a[0]] = n + (int)a[1];
					Device.Print("games: achievement " + a[0] + " +" + a[1] + " (" + (n + (int)a[1]) + " steps)");
				}
			});
			Static("showAchievements", "()V", a => {
				if (Online("achievements screen"))
					Device.Print("games: achievements screen, unlocked: " + List(unlocked) + "; steps: " + List(steps.Select(kv => kv.Key + "=" + kv.Value)));
			});
			Static("submitScore", "(Ljava/lang/String;J)V", a => {
				if (Online("score " + a[1] + " to " + a[0]))
					Device.Print("games: score " + a[1] + " submitted to " + a[0]);
			});
			Static("showLeaderboards", "()V", a => {
				if (Online("leaderboards screen"))
					Device.Print("games: leaderboards screen");
			});
			Static("loadState", "(I)V", a => {
				int key = (int)a[0];
				Wire w = new Wire();
				if (!signedIn) {
					Device.Print("games: cloud state #" + key + " not loaded, not signed in");
					w.Int(STATUS_CLIENT_RECONNECT_REQUIRED).Int(key).Bytes(null);
				} else if (!File.Exists(StateFile(key))) {
					Device.Print("games: cloud state #" + key + " is empty");
					w.Int(STATUS_STATE_KEY_NOT_FOUND).Int(key).Bytes(null);
				} else {
					byte[] data = File.ReadAllBytes(StateFile(key));
					Device.Print("games: cloud state #" + key + " loaded, " + data.Length + " bytes");
					w.Int(STATUS_OK).Int(key).Bytes(data);
				}
				Device.Send("GameServices_onStateLoaded", w);
			});
			Static("updateState", "(I[B)V", a => {
				byte[] data = (byte[])a[1];
				if (Online("cloud state #" + a[0] + " save")) {
					File.WriteAllBytes(StateFile((int)a[0]), data ?? new byte[0]);
					Device.Print("games: cloud state #" + a[0] + " saved, " + (data == null ? 0 : data.Length) + " bytes");
				}
			});
		}

		static string List(IEnumerable<string> items)
		{
			string s = string.Join(", ", items);
			return s.Length == 0 ? "none" : s;
		}

		bool Online(string what)
		{
			if (!signedIn) Device.Print("games: not signed in, " + what + " dropped");
			return signedIn;
		}
	}

	internal sealed class DeviceBilling : JavaClass
	{
		/// <summary>Test code only: the store then holds every item the game lists as bought.</summary>
		internal static bool TestPaid;

		readonly List<string> items = new List<string>();

		public DeviceBilling() : base("up/Inapp")
		{
			Static("init", "([Ljava/lang/String;)V", a => {
				items.Clear();
				foreach (object o in (object[])a[0]) items.Add((string)o);
				Device.Print("billing: items " + string.Join(", ", items));
				Device.Send("Inapp_onBillingSupported", "yes");
			});
			Static("purchase", "(Ljava/lang/String;)V", a => {
				string item = (string)a[0];
				bool paid = TestPaid && items.Contains(item);
				Device.Print("billing: purchase " + item + (paid ? " paid" : " not paid"));
				Device.Send(paid ? "Inapp_onItemPurchaseOK" : "Inapp_onItemPurchaseNOK", item);
			});
			Static("restore", "()V", a => {
				if (!TestPaid || items.Count == 0) {
					Device.Print("billing: restore finds no order");
					Device.Send("Inapp_onEmptyOrder", "");
					return;
				}
				foreach (string item in items) {
					Device.Print("billing: restore " + item);
					Device.Send("Inapp_onItemPurchaseOK", item);
				}
			});
		}
	}
}
