// Stand-in for NGUI's UILabel: a text widget (no glyphs are drawn here).
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Font mTrueTypeFont;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = Mathf.Clamp(value, 0, 256); }
	}

	public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }
}
