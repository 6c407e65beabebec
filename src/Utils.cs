using UnityEngine;

/// <summary>Device size classes from the screen's size in inches (pixels / dpi).</summary>
public static class Utils
{
	/// <summary>Diagonal of the screen in inches; 0 when the density is unknown.</summary>
	static float diagonal {
		get {
			if(Screen.dpi <= 0)
				return 0;
			float w = Screen.width / Screen.dpi;
			float h = Screen.height / Screen.dpi;
			return Mathf.Sqrt(w * w + h * h);
		}
	}

	/// <summary>A 7 to 9 inch screen.</summary>
	public static bool isTablet {
		get { return diagonal >= 6.5f && diagonal < 9f; }
	}

	/// <summary>A screen of 9 inches or more.</summary>
	public static bool isBigTablet {
		get { return diagonal >= 9f; }
	}
}
