using UnityEngine;

/// <summary>
/// Holds the system font that TranslatedLabel uses for the languages its own font lacks.
/// Kept across scenes.
/// </summary>
public class FontManager : MonoBehaviour {
	public Font SystemFont;

	private static FontManager _instance;
	public static FontManager Instance {
		get { return _instance; }
	}

	void Awake () {
		if(_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(this);
	}
}
