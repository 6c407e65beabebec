/*
 * Localizes the UILabel on the same GameObject. Awake caches the label and its starting font size,
 * switches to the system font for languages in DIRTY_LANGS, and cuts the cached size to 80% for
 * languages in BIG_LANGS. OnEnable and setLabelRes translate a key and pass the result to
 * setLabel. setLabel and clear call Awake themselves if no label is cached yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class TranslatedLabel : MonoBehaviour
{
	public string labelRes;
	public int maxWidth = 0;
	public bool upperCase = false;
	
	private bool _inited = false;
	private UILabel _label = null;
	private int _fontSize = 0;

	// those language contains dirty char
	// use another font (system font)
	public readonly static List<SystemLanguage> DIRTY_LANGS = new List<SystemLanguage> {
		SystemLanguage.Czech,					// 捷克文
		SystemLanguage.Hungarian,				// 匈牙利文
		SystemLanguage.Japanese,				// 日文
		SystemLanguage.Polish,					// 波兰文
		SystemLanguage.Romanian,				// 罗马尼亚文
		SystemLanguage.Russian,					// 俄文
		SystemLanguage.Slovak,					// 斯洛伐克文
		SystemLanguage.Turkish,					// 土耳其文
		SystemLanguage.Vietnamese,				// 越南文
		SystemLanguage.Chinese,					// 中文
		SystemLanguage.Korean					// 韩文
	};

	// those language that should make font size smaller
	public readonly static List<SystemLanguage> BIG_LANGS = new List<SystemLanguage> {
		SystemLanguage.Czech,					// 捷克文
		SystemLanguage.Greek,					// 希腊文
		SystemLanguage.Hungarian,				// 匈牙利文
		SystemLanguage.Japanese,				// 日文
		SystemLanguage.Polish,					// 波兰文
		SystemLanguage.Romanian,				// 罗马尼亚文
		SystemLanguage.Russian,					// 俄文
		SystemLanguage.Slovak,					// 斯洛伐克文
		SystemLanguage.Turkish,					// 土耳其文
		SystemLanguage.Vietnamese,				// 越南文
		SystemLanguage.Chinese,					// 中文
		SystemLanguage.Korean					// 韩文
	};

	// Use this for initialization
	void Awake()
	{
		// Awake can also be called from setLabel and clear, so this guard stops the cached size
		// from being shrunk a second time.
		if (_inited)
		{
			return;
		}

		_label = this.GetComponent<UILabel>();
		if (_label == null)
		{
			return;
		}

		// All later text resets to this base size, so shrinking one string does not carry over to
		// the next.
		_fontSize = _label.fontSize;
		if (DIRTY_LANGS.Contains(Application.systemLanguage))
		{
			_label.trueTypeFont = FontManager.Instance.SystemFont;
			_label.material = FontManager.Instance.SystemFont.material;
		}

		if (BIG_LANGS.Contains(Application.systemLanguage))
		{
			// For example, a size of 20 becomes 16.
			_fontSize = (int)(_fontSize * 0.8f);
		}
		
		_inited = true;
	}

	void OnEnable()
	{
		setLabelRes(labelRes);
	}

	public float width
	{
		get
		{
			return _label.width;
		}
	}

	public void setLabelRes(string res)
	{
		// An empty key skips the lookup and leaves the current text as it is.
		if (res == string.Empty)
		{
			return;
		}

		res = TextManager.translate[res];

		setLabel(res);
	}

	public void setLabel(string text)
	{
		if (_label == null)
		{
			Awake();
		}

		if (upperCase)
		{
			text = text.ToUpper();
		}
		
		// Restore the base size before setting the text, so the width check measures the new text
		// unshrunk.
		_label.fontSize = _fontSize;
		_label.text = text;
		if (maxWidth <= 0)
		{
			return;
		}

		int width = _label.width;
		if (width > maxWidth)
		{
			// The size is scaled in proportion to the overflow and truncated: base 20, width 300,
			// maxWidth 240 gives 16.
			_label.fontSize = (int)(_fontSize * ((float)maxWidth/(float)width));
		}
	}

	public void clear()
	{
		if (_label == null)
		{
			Awake();
		}
		
		_label.fontSize = _fontSize;
		_label.text = string.Empty;
	}

	public static bool isDirtyLang()
	{
		return DIRTY_LANGS.Contains(Application.systemLanguage);
	}
}
