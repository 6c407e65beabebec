// Stand-in for Unity's SystemInfo and SystemLanguage (UnityEngine).
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class SystemInfo
	{
		// The machine this runs on stands for the device.
		public static string deviceModel => RuntimeInformation.OSDescription + " (" + RuntimeInformation.OSArchitecture + ")";
	}

	public enum SystemLanguage
	{
		Chinese, Czech, Danish, English, Finnish, French, German, Greek, Hungarian, Indonesian, Italian,
		Japanese, Korean, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Spanish, Swedish, Thai, Turkish, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
}
