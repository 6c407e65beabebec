using System;

/// <summary>A date kept in PlayerPrefs; DateTime.MinValue until stored.</summary>
[Serializable]
public class PlayerPreferenceDateTime : PlayerPreferenceBase
{
	public DateTime val
	{
		get { return ReadDate(Key); }
		set { WriteDate(Key, value); }
	}
}
