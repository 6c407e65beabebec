using System;
using UnityEngine;

/// <summary>Strings by index kept in PlayerPrefs (key_index); null until stored.</summary>
[Serializable]
public class PlayerPreferenceArrayString : PlayerPreferenceBase
{
	public string this[int index]
	{
		get { return PlayerPrefs.GetString(SubKey(index), null); }
		set { Write(SubKey(index), value); }
	}
}
