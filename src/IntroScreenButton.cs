using UnityEngine;

/// <summary>
/// A promoted game in the intro screen's list. A click reports it to the promo API and opens its
/// store page.
/// </summary>
public class IntroScreenButton : MonoBehaviour
{
	public UITexture icon;
	public UILabel label;

	[HideInInspector]
	public string pname;

	[HideInInspector]
	public string urlMarket;

	[HideInInspector]
	public MagmaIntroScreen.preHome.preHomeItem itemFromApi;

	public void cleanImageAndLabelInList()
	{
		icon.mainTexture = null;
		label.text = string.Empty;
	}

	void OnClick()
	{
		MagmaIntroScreen.Instance.preHomeClick(itemFromApi);
		Application.OpenURL(string.IsNullOrEmpty(urlMarket) ? itemFromApi.url : urlMarket);
	}
}
