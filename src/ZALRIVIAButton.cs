using UnityEngine;

/// <summary>
/// A button of zalrivia's screen: closes it, after opening the promo's store page when download is
/// set (the promo dialog's download button).
/// </summary>
public class ZALRIVIAButton : MonoBehaviour
{
	public bool download = false;

	void OnClick()
	{
		if (download)
			zalrivia.Instance.DialogDownload();
		zalrivia.Instance.clean(false);
	}
}
