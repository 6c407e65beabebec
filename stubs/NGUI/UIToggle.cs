// Stand-in for NGUI's UIToggle: an on/off state shown by its active sprite; a click flips it. It
// starts off, and tells its onChange delegates so when it starts.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	/// The toggle whose onChange delegates are running.
	public static UIToggle current;

	public UIWidget activeSprite;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mSet;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value); }
	}

	protected virtual void Start () { if (!mSet) Set(false); }

	protected virtual void OnClick ()
	{
		if (enabled) value = !value;
	}

	void Set (bool state)
	{
		bool changed = !mSet || mIsActive != state;
		mSet = true;
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (!changed) return;
		UIToggle before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}
}
