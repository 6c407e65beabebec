using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's strings by key, read once from the English strings file Resources/strings.txt:
/// one "key=value" a line, lines starting with '#' and blank lines skipped, "\n" in a value for a
/// line break.
/// </summary>
public static class TextManager
{
	private static Dictionary<string, string> _translate;

	public static Dictionary<string, string> translate
	{
		get {
			if(_translate == null)
				_translate = Load("strings");
			return _translate;
		}
	}

	static Dictionary<string, string> Load(string path)
	{
		Dictionary<string, string> strings = new Dictionary<string, string>();
		TextAsset asset = Resources.Load(path) as TextAsset;
		if(asset == null)
		{
			Debug.LogError("TextManager: no strings file Resources/" + path);
			return strings;
		}
		foreach(string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int eq = line.IndexOf('=');
			if(line.Trim().Length == 0 || line.StartsWith("#") || eq < 0)
				continue;
			strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
		}
		return strings;
	}
}
