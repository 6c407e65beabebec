// Stand-in for Unity's Time, Input, KeyCode and Screen (UnityEngine): values the host sets through
// EngineHost (fixed frame step, keys pressed, screen size).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time, s_DeltaTime;
		internal static int s_FrameCount;

		public static float time => s_Time;
		public static float deltaTime => s_DeltaTime;
		public static int frameCount => s_FrameCount;
	}

	public enum KeyCode
	{
		Escape = 27,
		R = 114,
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();   // for the next frame
		internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();      // this frame

		// A key pressed through EngineHost.PressKey is down, and held, for one frame.
		public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
	}

	public static class Screen
	{
		internal static int s_Width = 1280, s_Height = 720;
		internal static float s_Dpi = 160f;

		public static int width => s_Width;
		public static int height => s_Height;
		public static float dpi => s_Dpi;
	}
}
