using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Loads zalrivia's pictures into UITextures. A picture is downloaded once: it is kept in memory
/// for the run and, except the app of the day's (it changes daily), in a file under
/// persistentDataPath that later runs read instead of the network.
/// </summary>
public class ZALRIVIAImgCacheManager : MonoBehaviour
{
	private static ZALRIVIAImgCacheManager instance;

	private Dictionary<string, Texture2D> loaded = new Dictionary<string, Texture2D>();

	/// <summary>
	/// Made on first use, kept across scenes.
	/// </summary>
	public static ZALRIVIAImgCacheManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("ZALRIVIAImgCacheManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<ZALRIVIAImgCacheManager>();
			}
			return instance;
		}
	}

	public void getImage(string url, UITexture s, bool appOfDay)
	{
		if (string.IsNullOrEmpty(url) || s == null)
			return;

		Texture2D tex;
		if (loaded.TryGetValue(url, out tex))
		{
			s.mainTexture = tex;
			return;
		}

		StartCoroutine(load(url, appOfDay ? null : cachePath(url, string.Empty), delegate(Texture2D t) {
			loaded[url] = t;
			// The texture may have gone with its scene meanwhile.
			if (s != null)
				s.mainTexture = t;
		}));
	}

	/// <summary>
	/// The cache file of a picture: persistentDataPath/folder/img&lt;MD5 of the url&gt;.
	/// </summary>
	public static string cachePath(string url, string folder)
	{
		string hash = System.Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(url)));
		return Path.Combine(Application.persistentDataPath, folder, "img" + hash);
	}

	/// <summary>
	/// Reads the picture from path when that file exists, else downloads it (and writes it to path
	/// unless path is null), then hands the texture to done. A failed download only logs.
	/// </summary>
	public static IEnumerator load(string url, string path, System.Action<Texture2D> done)
	{
		byte[] bytes;
		if (path != null && File.Exists(path))
		{
			bytes = File.ReadAllBytes(path);
		}
		else
		{
			WWW www = new WWW(url);
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("Image " + url + " : " + www.error);
				yield break;
			}
			bytes = www.bytes;

			if (path != null)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, bytes);
			}
		}

		Texture2D tex = new Texture2D(2, 2);
		if (tex.LoadImage(bytes))
			done(tex);
		else
			Debug.LogError("Image " + url + " : not a picture");
	}
}
