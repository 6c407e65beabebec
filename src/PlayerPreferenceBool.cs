using System;
using UnityEngine;

/// <summary>A bool kept in PlayerPrefs (as 0/1); defaultValue (set in the inspector) until stored.</summary>
[Serializable]
public class PlayerPreferenceBool : PlayerPreferenceBase
{
	public bool defaultValue;

	public bool val
	{
		get { return PlayerPrefs.GetInt(Key, defaultValue ? 1 : 0) != 0; }
		set { Write(Key, value ? 1 : 0); }
	}
}
