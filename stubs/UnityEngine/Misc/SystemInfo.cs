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
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
		ChineseTraditional, Unknown
	}
}
