using UnityEngine;

/// <summary>
/// Fills the intro screen's buttons: name and store link at once, the icon once it is read from
/// its cache file under persistentDataPath or downloaded (then kept there).
/// </summary>
public class IntroScreenImageCacheManager : MonoBehaviour
{
	private static IntroScreenImageCacheManager instance;

	public static IntroScreenImageCacheManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("IntroScreenImageCacheManager");
				instance = go.AddComponent<IntroScreenImageCacheManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// defaultTexture (may be null) shows until the icon arrives. cacheFolder is under
	/// persistentDataPath; empty means persistentDataPath itself.
	/// </summary>
	public void getImageCache(IntroScreenButton button, string url, Texture2D defaultTexture, string cacheFolder, string appName, string urlMarket)
	{
		button.label.text = appName;
		button.urlMarket = urlMarket;
		if (defaultTexture != null)
			button.icon.mainTexture = defaultTexture;

		if (string.IsNullOrEmpty(url))
			return;

		StartCoroutine(ZALRIVIAImgCacheManager.load(url, ZALRIVIAImgCacheManager.cachePath(url, cacheFolder), delegate(Texture2D t) {
			if (button != null)
				button.icon.mainTexture = t;
		}));
	}
}
