using System;
using UnityEngine;

/// <summary>An enum kept in PlayerPrefs by its number; the member numbered 0 until stored.</summary>
[Serializable]
public class PlayerPreferenceEnum<T> : PlayerPreferenceBase where T : struct, Enum
{
	public T val
	{
		get { return (T)Enum.ToObject(typeof(T), PlayerPrefs.GetInt(Key, 0)); }
		set { Write(Key, Convert.ToInt32(value)); }
	}
}
