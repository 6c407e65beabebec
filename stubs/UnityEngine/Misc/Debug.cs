// Stand-in for Unity's Debug (UnityEngine): Log goes to standard output only when the environment
// variable MAHJONG_LOG is "1"; warnings, errors and exceptions always go to standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly bool s_Verbose = Environment.GetEnvironmentVariable("MAHJONG_LOG") == "1";

		public static void Log(object message)
		{
			if (s_Verbose) Console.Out.WriteLine("[log] " + message);
		}

		public static void LogWarning(object message) => Console.Error.WriteLine("[warning] " + message);

		public static void LogError(object message) => Console.Error.WriteLine("[error] " + message);

		public static void LogException(Exception exception) => Console.Error.WriteLine("[exception] " + exception);
	}
}
