// The typed commands of the start, one a line:
//   click NAME|PATH   UICamera.Click on the active object of that name or path
//   key KEY           Input.GetKeyDown(KEY) during the next frame (e.g. key Escape)
//   wait SECONDS      runs the game that long
//   screen W H        screen size (orientation change)
//   tap X Y / drag DX DY / pinch DELTA   finger gestures, screen pixels
//   pause / resume    OnApplicationPause(true/false) to the scene's behaviours
//   dump              scene, active labels, clickable objects, and in Game/Tutorial the camera and the tiles
//   quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Commands
{
	/// <summary>
	/// Invariant culture makes numbers parse with a dot whatever the machine's locale, so "0.5" is
	/// always one half; the camera line in DumpTiles uses it too.
	/// </summary>
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	/// <summary>Runs one command line; false when the program should end (quit).</summary>
	public static bool Execute(string line, bool realTime)
	{
		line = line.Trim();
		// Blank lines and lines starting with # are skipped but still return true, so a script
		// keeps running past them.
		if (line.Length == 0 || line.StartsWith("#"))
			return true;
		int space = line.IndexOf(' ');
		// Only the command word is lower-cased; the argument keeps its case because object names
		// are compared exactly. For "Click Panel/Button", cmd is "click" and arg is
		// "Panel/Button".
		string cmd = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
		string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		// Runs of spaces are dropped: "tap  10   20" gives a = ["10", "20"].
		string[] a = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (cmd)
			{
				case "click": Click(arg); break;
				// The key name is matched ignoring case, so "key escape" gives KeyCode.Escape; an
				// unknown name throws and is reported by the catch below.
				case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
				case "wait": Wait(Num(a, 0), realTime); break;
				case "screen": EngineHost.SetScreen((int)Num(a, 0), (int)Num(a, 1), Program.ScreenDpi); break;
				case "tap": FingerGestures.Tap(new Vector2(Num(a, 0), Num(a, 1))); break;
				case "drag": FingerGestures.Drag(new Vector2(Num(a, 0), Num(a, 1))); break;
				case "pinch": FingerGestures.Pinch(Num(a, 0)); break;
				case "pause": EngineHost.ApplicationPause(true); break;
				case "resume": EngineHost.ApplicationPause(false); break;
				case "dump": Console.Write(Dump()); break;
				case "quit": return false;
				default: Console.WriteLine("unknown command: " + line); break;
			}
		}
		catch (Exception e)
		{
			// Any failure, such as a bad number or a missing argument, is printed as "cmd:
			// ExceptionType: message", and true is still returned so the run goes on.
			Console.WriteLine(cmd + ": " + e.GetType().Name + ": " + e.Message);
		}
		return true;
	}

	static float Num(string[] a, int i)
	{
		if (i >= a.Length)
			throw new ArgumentException("missing number");
		// Extra numbers beyond those a command reads are ignored.
		return float.Parse(a[i], Inv);
	}

	static void Wait(float seconds, bool realTime)
	{
		// With piped input, time is advanced by EngineHost.Run rather than the wall clock. In real
		// time, frames run until the deadline, each followed by a sleep of one FrameTime, and the
		// loop stops early once the game asks to quit.
		if (!realTime)
		{
			EngineHost.Run(seconds);
			return;
		}
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (DateTime.UtcNow < end && !EngineHost.QuitRequested)
		{
			EngineHost.Frame();
			Thread.Sleep(TimeSpan.FromSeconds(EngineHost.FrameTime));
		}
	}

	// ---- click ----

	public static void Click(string target)
	{
		GameObject go = FindTarget(target);
		if (go == null)
		{
			// This search also includes inactive objects, so the message can tell an inactive
			// target apart from one that is absent.
			bool exists = EngineHost.SceneObjects.Any(o => o != null && Matches(o, target));
			Console.WriteLine("click: " + target + (exists ? " is not active" : " not found"));
			return;
		}
		if (!UICamera.Click(go))
			Console.WriteLine("click: " + PathOf(go) + " is not clickable");
	}

	/// <summary>The active object named so (or at that path, or whose path ends so), one with an enabled collider first.</summary>
	public static GameObject FindTarget(string target)
	{
		// Only objects active in the hierarchy count. Among the matches, one with an enabled
		// collider wins; otherwise the first match in SceneObjects order is used.
		List<GameObject> found = EngineHost.SceneObjects
			.Where(o => o != null && o.activeInHierarchy && Matches(o, target)).ToList();
		GameObject clickable = found.FirstOrDefault(IsClickable);
		return clickable != null ? clickable : found.FirstOrDefault();
	}

	static bool Matches(GameObject go, string target)
	{
		if (go.name == target)
			return true;
		// A target without '/' matches by exact name only.
		if (target.IndexOf('/') < 0)
			return false;
		string path = PathOf(go);
		// A leading slash is ignored. "Panel/Button" matches the path "UI Root/Panel/Button"
		// through the suffix test, while "anel/Button" does not, because the suffix must start at
		// a '/'.
		return path == target.TrimStart('/') || path.EndsWith("/" + target);
	}

	static bool IsClickable(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		return c != null && c.enabled;
	}

	public static string PathOf(GameObject go)
	{
		string path = go.name;
		// Parent names are prepended up to the root, giving paths like "GameRoot/UICamera".
		for (Transform t = go.transform.parent; t != null; t = t.parent)
			path = t.name + "/" + path;
		return path;
	}

	// ---- dump ----

	public static string Dump()
	{
		StringBuilder sb = new StringBuilder();
		List<GameObject> all = EngineHost.SceneObjects.Where(o => o != null).ToList();
		sb.AppendLine("scene " + Application.loadedLevelName);
		foreach (GameObject go in all)
		{
			if (!go.activeInHierarchy)
				continue;
			foreach (UILabel l in go.GetComponents<UILabel>())
			{
				if (l.enabled && !string.IsNullOrEmpty(l.text))
					sb.AppendLine("  label " + PathOf(go) + ": " + l.text.Replace("\n", "\\n"));
			}
		}
		foreach (GameObject go in all)
		{
			UIToggle toggle = go.activeInHierarchy ? go.GetComponent<UIToggle>() : null;
			if (toggle != null)
				sb.AppendLine("  toggle " + PathOf(go) + ": " + (toggle.value ? "on" : "off"));
		}
		// Names are deduplicated, so several clickable objects named "Button" are listed once.
		List<string> clickable = all.Where(o => o.activeInHierarchy && IsClickable(o)).Select(o => o.name).Distinct().ToList();
		if (clickable.Count > 0)
			sb.AppendLine("  clickable: " + string.Join(", ", clickable));
		string scene = Application.loadedLevelName;
		if (scene == "Game" || scene == "Tutorial")
			DumpTiles(sb, all);
		return sb.ToString();
	}

	static void DumpTiles(StringBuilder sb, List<GameObject> all)
	{
		// Tiles are listed in index order.
		List<TileScript> tiles = all.Select(o => o.GetComponent<TileScript>()).Where(t => t != null)
			.OrderBy(t => t.index).ToList();
		GameObject root = GameObject.Find("GameRoot");
		ScriptTutorial tutorial = root != null ? root.GetComponent<ScriptTutorial>() : null;
		// When GameRoot carries a ScriptTutorial, freeness comes from its isFree (looked up even
		// if non-public); otherwise each tile's own isFree is used.
		MethodInfo tutorialIsFree = typeof(ScriptTutorial).GetMethod("isFree", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		sb.AppendLine(string.Format(Inv, "  camera {0:0.###} {1:0.###} size {2:0.###}", Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.orthographicSize));
		sb.AppendLine("  tiles " + tiles.Count + " (index TileID active free selected):");
		foreach (TileScript t in tiles)
		{
			string free;
			try
			{
				free = (tutorial != null ? (bool)tutorialIsFree.Invoke(tutorial, new object[] { t.index }) : t.isFree()) ? "free" : "blocked";
			}
			catch (Exception)
			{
				// If the check throws for any reason, the tile is shown as "?" and the dump
				// continues.
				free = "?";
			}
			// A tile whose own active flag is off is reported as "removed".
			sb.AppendLine("    " + t.index + " " + t.TileID + " " + (t.gameObject.activeSelf ? "active" : "removed") + " " + free + (t.selected ? " selected" : ""));
		}
	}
}
