// Stand-in for Unity's PlayerPrefs (UnityEngine): ints and strings kept in memory and written
// by Save() to `playerprefs.json` under Application.persistentDataPath. Loaded on first use; Reload()
// (called by EngineHost.Reset) drops the memory copy so the next use reads the file again.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly object s_Lock = new object();
		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { WriteIndented = true };
		static Store s_Store;
		static string s_Path;

		internal static void Reload()
		{
			lock (s_Lock) { s_Store = null; s_Path = null; }
		}

		static Store Data
		{
			get
			{
				if (s_Store != null) return s_Store;
				string dir = Application.persistentDataPath;
				s_Path = string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, "playerprefs.json");
				s_Store = null;
				if (s_Path != null && File.Exists(s_Path))
				{
					try { s_Store = JsonSerializer.Deserialize<Store>(File.ReadAllText(s_Path), s_Json); }
					catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + s_Path + ": " + e.Message); }
				}
				s_Store ??= new Store();
				s_Store.ints ??= new Dictionary<string, int>();
				s_Store.strings ??= new Dictionary<string, string>();
				return s_Store;
			}
		}

		static void Remove(Store d, string key)
		{
			d.ints.Remove(key);
			d.strings.Remove(key);
		}

		public static int GetInt(string key, int defaultValue)
		{
			lock (s_Lock) return Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
		}
		public static int GetInt(string key) => GetInt(key, 0);

		public static string GetString(string key, string defaultValue)
		{
			lock (s_Lock) return Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			lock (s_Lock) { Store d = Data; Remove(d, key); d.ints[key] = value; }
		}

		public static void SetString(string key, string value)
		{
			lock (s_Lock) { Store d = Data; Remove(d, key); d.strings[key] = value ?? ""; }
		}

		public static void Save()
		{
			lock (s_Lock)
			{
				Store d = Data;
				if (s_Path == null) return;
				Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
				string tmp = s_Path + ".tmp";
				File.WriteAllText(tmp, JsonSerializer.Serialize(d, s_Json));
				File.Move(tmp, s_Path, true);
			}
		}
	}
}
