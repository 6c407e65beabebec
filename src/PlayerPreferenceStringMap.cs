using System;
using UnityEngine;

/// <summary>Bools by name kept in PlayerPrefs (key_name, as 0/1); false until stored.</summary>
[Serializable]
public class PlayerPreferenceStringMapOfBool : PlayerPreferenceBase
{
	public bool this[string name]
	{
		get { return PlayerPrefs.GetInt(SubKey(name), 0) != 0; }
		set { Write(SubKey(name), value ? 1 : 0); }
	}
}

/// <summary>Ints by name kept in PlayerPrefs (key_name); 0 until stored.</summary>
[Serializable]
public class PlayerPreferenceStringMapOfInt : PlayerPreferenceBase
{
	public int this[string name]
	{
		get { return PlayerPrefs.GetInt(SubKey(name), 0); }
		set { Write(SubKey(name), value); }
	}
}

/// <summary>Dates by name kept in PlayerPrefs (key_name); DateTime.MinValue until stored.</summary>
[Serializable]
public class PlayerPreferenceStringMapOfDateTime : PlayerPreferenceBase
{
	public DateTime this[string name]
	{
		get { return ReadDate(SubKey(name)); }
		set { WriteDate(SubKey(name), value); }
	}
}
