// The start: reads the settings, starts the promo stand-in, registers the scenes, loads
// SplashScreen and runs frames while reading commands from standard input (see Commands.cs).
//
// Settings (environment variables):
//   MAHJONG_DATA       persistentDataPath (default ./data)
//   MAHJONG_PROMO_URL  promo API base URL (default: the in-process PromoApiServer)
//   MAHJONG_FB_SCORES  Facebook friends' scores JSON file (default: none)
//   MAHJONG_SCREEN     "W H" screen size in pixels (default "1280 720")
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public const float ScreenDpi = 320f;

	public static int Main()
	{
		bool startedPromo = Configure();
		Scenes.RegisterAll();
		Application.LoadLevel(0);
		try
		{
			if (Console.IsInputRedirected)
				RunScript(Console.In);
			else
				RunInteractive();
		}
		finally
		{
			PlayerPrefs.Save();
			if (startedPromo)
				PromoApiServer.Stop();
		}
		return 0;
	}

	/// <summary>Applies the settings; returns whether the promo stand-in was started here.</summary>
	public static bool Configure()
	{
		string data = Environment.GetEnvironmentVariable("MAHJONG_DATA");
		data = Path.GetFullPath(string.IsNullOrEmpty(data) ? "data" : data);
		Directory.CreateDirectory(data);
		EngineHost.PersistentDataPath = data;

		int width = 1280, height = 720;
		string screen = Environment.GetEnvironmentVariable("MAHJONG_SCREEN");
		if (!string.IsNullOrEmpty(screen))
		{
			string[] parts = screen.Split(new[] { ' ', 'x', 'X' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length != 2 || !int.TryParse(parts[0], out width) || !int.TryParse(parts[1], out height))
				throw new ArgumentException("MAHJONG_SCREEN must be \"W H\", got \"" + screen + "\"");
		}
		EngineHost.SetScreen(width, height, ScreenDpi);

		string scores = Environment.GetEnvironmentVariable("MAHJONG_FB_SCORES");
		if (!string.IsNullOrEmpty(scores))
			FacebookPlugin.ScoresFile = Path.GetFullPath(scores);

		bool started = false;
		string promo = Environment.GetEnvironmentVariable("MAHJONG_PROMO_URL");
		if (string.IsNullOrEmpty(promo))
		{
			promo = PromoApiServer.Start();
			started = true;
		}
		if (!promo.EndsWith("/"))
			promo += "/";
		MagmaIntroScreen.apiUrl = promo + PromoApiServer.IntroPath;
		zalrivia.apiUrl = promo + PromoApiServer.ZalriviaPath;
		Console.WriteLine("data " + data + ", screen " + width + "x" + height + ", promo API " + promo);
		return started;
	}

	/// <summary>Piped input: each command in turn, frames as fast as possible; ends at the end of input.</summary>
	static void RunScript(TextReader input)
	{
		EngineHost.Frame();
		string line;
		while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
		{
			if (!Commands.Execute(line, false))
				return;
			if (!IsWait(line))
				EngineHost.Frame();
		}
		if (EngineHost.QuitRequested)
			Console.WriteLine("Application.Quit: the program ends");
	}

	/// <summary>A terminal: frames at the fixed step in real time, commands as they are typed.</summary>
	static void RunInteractive()
	{
		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string l;
			while ((l = Console.ReadLine()) != null)
				lines.Add(l);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();
		Console.WriteLine("commands: click NAME|PATH, key Escape, wait S, screen W H, tap X Y, drag DX DY, pinch D, pause, resume, dump, quit");

		Stopwatch clock = Stopwatch.StartNew();
		double next = 0;
		while (!EngineHost.QuitRequested)
		{
			string line;
			while (lines.TryTake(out line))
			{
				if (!Commands.Execute(line, true))
					return;
			}
			if (lines.IsCompleted)
				return;
			EngineHost.Frame();
			next += EngineHost.FrameTime;
			double wait = next - clock.Elapsed.TotalSeconds;
			if (wait > 0)
				Thread.Sleep(TimeSpan.FromSeconds(wait));
			else
				next = clock.Elapsed.TotalSeconds;
		}
		Console.WriteLine("Application.Quit: the program ends");
	}

	static bool IsWait(string line)
	{
		return line.TrimStart().StartsWith("wait", StringComparison.OrdinalIgnoreCase);
	}
}
