// Stand-in for NGUI's UILabel: a text widget. There are no glyphs here: the printed size counts half the
// font size per character and one font size per line; with ResizeFreely the widget takes that size.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeHeight, ResizeFreely }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Font mTrueTypeFont;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; FitText(); }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = Mathf.Clamp(value, 0, 256); FitText(); }
	}

	public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; FitText(); }
	}

	/// Size the text takes when printed on one line per '\n'.
	Vector2 printedSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			return new Vector2(Mathf.Ceil(longest * mFontSize * 0.5f), lines.Length * mFontSize);
		}
	}

	void FitText ()
	{
		Vector2 size = printedSize;
		if (mOverflow == Overflow.ResizeFreely) SetDimensions((int)size.x, (int)size.y);
		else if (mOverflow == Overflow.ResizeHeight) SetDimensions(width, (int)size.y);
	}
}
