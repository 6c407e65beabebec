using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts each test on a new world: the engine stand-in reset, a new data folder (preferences,
/// caches, cloud state), the host's scenes registered, the promo stand-in answering on loopback.
/// </summary>
public static class TestKit
{
	static string promoUrl;

	public static string Fresh()
	{
		string dir = Path.Combine(Path.GetTempPath(), "mahjong-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		EngineHost.PersistentDataPath = dir;
		EngineHost.Reset();
		EngineHost.SetScreen(1280, 720, Program.ScreenDpi);
		if (promoUrl == null)
			promoUrl = PromoApiServer.Start();
		MagmaIntroScreen.apiUrl = promoUrl + PromoApiServer.IntroPath;
		zalrivia.apiUrl = promoUrl + PromoApiServer.ZalriviaPath;
		FacebookPlugin.ScoresFile = null;
		Scenes.RegisterAll();
		return dir;
	}

	/// <summary>Loads a scene and runs frames until it is up and started.</summary>
	public static void Load(string scene)
	{
		Application.LoadLevel(scene);
		for (int i = 0; i < 300 && Application.loadedLevelName != scene; i++)
			EngineHost.Frame();
		if (Application.loadedLevelName != scene)
			throw new InvalidOperationException(scene + " did not load");
		EngineHost.Run(0.5f);
	}

	/// <summary>Runs frames until done holds, for at most that much game time.</summary>
	public static void RunUntil(Func<bool> done, float seconds = 15f)
	{
		for (float t = 0; t < seconds && !done(); t += EngineHost.FrameTime)
			EngineHost.Frame();
		Assert.True(done(), "condition not met in time");
	}

	/// <summary>Clicks an object found as the host's click command finds it, as NGUI delivers a click.</summary>
	public static void Click(string target)
	{
		GameObject go = Commands.FindTarget(target);
		Assert.True(go != null && UICamera.Click(go), target + " not clickable");
		EngineHost.Frame();
	}
}
