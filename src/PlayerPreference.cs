using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of the values kept in PlayerPrefs. Each is stored under its key, set in the inspector; a key
/// left empty falls back to the name of the GlobalVariables field holding the preference.
/// </summary>
[Serializable]
public abstract class PlayerPreferenceBase
{
	public string key;

	protected string Key
	{
		get {
			if(string.IsNullOrEmpty(key))
				key = FieldName();
			return key;
		}
	}

	string FieldName()
	{
		GlobalVariables gv = GlobalVariables.instance;
		if(gv != null)
		{
			foreach(FieldInfo f in typeof(GlobalVariables).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if(f.GetValue(gv) == this)
					return f.Name;
			}
		}
		throw new InvalidOperationException(GetType().Name + " has no key");
	}

	protected string SubKey(object sub)
	{
		return Key + "_" + sub;
	}

	protected static void Write(string k, int v)
	{
		PlayerPrefs.SetInt(k, v);
		PlayerPrefs.Save();
	}

	protected static void Write(string k, string v)
	{
		PlayerPrefs.SetString(k, v);
		PlayerPrefs.Save();
	}

	protected static DateTime ReadDate(string k)
	{
		string s = PlayerPrefs.GetString(k, string.Empty);
		return s == string.Empty ? default(DateTime) : DateTime.FromBinary(long.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
	}

	protected static void WriteDate(string k, DateTime v)
	{
		Write(k, v.ToBinary().ToString(System.Globalization.CultureInfo.InvariantCulture));
	}
}

/// <summary>An int kept in PlayerPrefs; 0 until stored.</summary>
[Serializable]
public class PlayerPreference : PlayerPreferenceBase
{
	public int val
	{
		get { return PlayerPrefs.GetInt(Key, 0); }
		set { Write(Key, value); }
	}
}
