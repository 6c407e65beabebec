// Stand-in for NGUI's UIToggle: an on/off state shown by its active sprite; toggles of one group
// (group != 0) exclude each other; a click flips it (but does not turn off the chosen one of a group
// unless optionCanBeNone).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();

	/// The toggle whose onChange delegates are running.
	public static UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mSet;

	public bool value
	{
		get { return mSet ? mIsActive : startsActive; }
		set { Set(value); }
	}

	protected virtual void OnEnable () { list.Add(this); }

	protected virtual void OnDisable () { list.Remove(this); }

	protected virtual void Start () { if (!mSet) Set(startsActive); }

	protected virtual void OnClick ()
	{
		if (!enabled) return;
		if (value && group != 0 && !optionCanBeNone) return;
		value = !value;
	}

	void Set (bool state)
	{
		bool changed = !mSet || mIsActive != state;
		mSet = true;
		mIsActive = state;
		if (state && group != 0)
			foreach (UIToggle t in list.ToArray())
				if (t != null && t != this && t.group == group && t.value) t.Set(false);
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (!changed) return;
		UIToggle before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}
}
