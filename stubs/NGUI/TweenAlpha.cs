// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget or panel on the same object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	void Set (float value) { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }

	protected override void OnUpdate (float factor, bool isFinished) { Set(Mathf.Lerp(from, to, factor)); }

	public override void SetCurrentValueToStart () { Set(from); }

	public override void SetCurrentValueToEnd () { Set(to); }
}
