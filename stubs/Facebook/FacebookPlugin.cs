// Stand-in for the Facebook plug-in (FacebookPlugin): a sign-in service with no network.
// Login always succeeds and Logout signs out. getAllAppScore answers from the friends' scores file
// FacebookPlugin.ScoresFile (default: the environment variable MAHJONG_FB_SCORES), a JSON array of
//   { "id": "1001", "name": "Alice", "score": 4200 }
// and gives the rows best score first; it fails when not connected, when the variable is unset or the file
// missing. getPicture always fails (the row keeps its default picture); inviteFriends prints what
// it would send. Like the plug-in's, every answer comes on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class FacebookPlugin : MonoBehaviour
{
	static FacebookPlugin instance;

	/// <summary>The friends' scores file; null or missing: no scores.</summary>
	public static string ScoresFile = Environment.GetEnvironmentVariable("MAHJONG_FB_SCORES");

	readonly List<Action> answers = new List<Action>();

	/// <summary>Made on first use, kept across scenes (a new one after EngineHost.Reset: signed out).</summary>
	public static FacebookPlugin Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("FacebookPlugin");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<FacebookPlugin>();
			}
			return instance;
		}
	}

	public bool isConnected { get; private set; }

	public void Login(Action<string> success, Action<string> fail)
	{
		answers.Add(() => {
			isConnected = true;
			Console.WriteLine("Facebook: logged in");
			if (success != null) success("me");
		});
	}

	public void Logout()
	{
		isConnected = false;
		Console.WriteLine("Facebook: logged out");
	}

	public void getAllAppScore(Action<string[], string[], int[]> success, Action<string> fail)
	{
		answers.Add(() => {
			string error;
			List<Score> scores = ReadScores(out error);
			if (scores == null)
			{
				if (fail != null) fail(error);
				return;
			}
			scores = scores.OrderByDescending(s => s.score).ToList();
			success(scores.Select(s => s.id).ToArray(), scores.Select(s => s.name).ToArray(), scores.Select(s => s.score).ToArray());
		});
	}

	public void getPicture(string id, Action<string, string, Texture2D> success, Action<string> fail)
	{
		answers.Add(() => { if (fail != null) fail("no picture for " + id); });
	}

	public void inviteFriends(string title, string message, Action<string> success, Action<string> fail)
	{
		answers.Add(() => {
			Console.WriteLine("Facebook invite: " + title + " / " + message);
			if (success != null) success(title);
		});
	}

	void Update()
	{
		List<Action> now = new List<Action>(answers);
		answers.Clear();
		foreach (Action a in now)
			a();
	}

	class Score
	{
		public string id { get; set; }
		public string name { get; set; }
		public int score { get; set; }
	}

	List<Score> ReadScores(out string error)
	{
		error = null;
		if (!isConnected)
		{
			error = "not connected";
			return null;
		}
		string path = ScoresFile;
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
		{
			error = "no scores file";
			return null;
		}
		try
		{
			return JsonSerializer.Deserialize<List<Score>>(File.ReadAllText(path)) ?? new List<Score>();
		}
		catch (JsonException e)
		{
			error = "bad scores file: " + e.Message;
			return null;
		}
	}
}
