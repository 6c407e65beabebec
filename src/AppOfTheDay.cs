using UnityEngine;

/// <summary>
/// Home's app-of-the-day button (object NGUIButtonAppOfTheDayAndroid). Its click is zalrivia's
/// onClickAppofDay.
/// </summary>
public class AppOfTheDay : ZALRIVIAAppOfDayBase
{
	private static AppOfTheDay instance;

	public static AppOfTheDay Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The plug-in announces an app of the day: its icon is shown once the promo API has given it.
	/// </summary>
	public void AppOfTheDayReady(string key)
	{
		if (zalrivia.Instance != null)
			zalrivia.Instance.AppOfDayIfAvailable();
	}

	/// <summary>
	/// Does nothing until the promo API has answered.
	/// </summary>
	public void OnClick()
	{
		if (zalrivia.Instance != null && zalrivia.Instance.api != null)
			zalrivia.Instance.onClickAppofDay();
	}
}
