using UnityEngine;

/// <summary>
/// The app-of-the-day button's texture (a UITexture on the same object): on Start it becomes
/// zalrivia's MMUSIAappOfDay, so the app of the day's icon is loaded into it now or when the promo
/// API answers.
/// </summary>
public class ZALRIVIAAppOfDayBase : MonoBehaviour
{
	protected virtual void Start()
	{
		if (zalrivia.Instance != null)
		{
			zalrivia.Instance.MMUSIAappOfDay = this;
			zalrivia.Instance.AppOfDayIfAvailable();
		}
	}
}
