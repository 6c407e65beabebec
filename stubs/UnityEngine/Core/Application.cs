// Stand-in for Unity's Application (UnityEngine): LoadLevel/LoadLevelAsync through the scene builders
// the host registers with EngineHost, loadedLevelName, platform (Android), systemLanguage
// (the machine's), persistentDataPath (EngineHost.PersistentDataPath), OpenURL, Quit.
using System;
using System.Globalization;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11,
	}

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.Android;

		public static string persistentDataPath => EngineHost.PersistentDataPath;

		public static string loadedLevelName => EngineHost.s_LoadedLevelName;

		// The language of the machine's UI culture; Unknown when it names none of Unity's.
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				while (!c.IsNeutralCulture && !Equals(c.Parent, CultureInfo.InvariantCulture) && c.Parent != c) c = c.Parent;
				if (c.Equals(CultureInfo.InvariantCulture)) return SystemLanguage.English;
				if (c.TwoLetterISOLanguageName == "zh")
					return c.Name.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				if (c.TwoLetterISOLanguageName == "nb" || c.TwoLetterISOLanguageName == "nn") return SystemLanguage.Norwegian;
				string english = c.EnglishName.Split(' ', '(')[0];
				return Enum.TryParse(english, out SystemLanguage lang) ? lang : SystemLanguage.Unknown;
			}
		}

		// The load happens at the start of the next frame.
		public static void LoadLevel(string name) => EngineHost.RequestLoad(EngineHost.SceneIndex(name), null);

		public static void LoadLevel(int index) => EngineHost.RequestLoad(index, null);

		public static AsyncOperation LoadLevelAsync(string levelName) => LoadLevelAsync(EngineHost.SceneIndex(levelName));

		public static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.RequestLoad(index, op);
			return op;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
			EngineHost.OnUrlOpened?.Invoke(url);
		}

		// PlayerPrefs are written on quit, as Unity does.
		public static void Quit()
		{
			PlayerPrefs.Save();
			EngineHost.QuitRequested = true;
		}
	}
}
