// Stand-in for NGUI's TweenColor: tweens the color of the widget on the same object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	void Set (Color value) { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }

	protected override void OnUpdate (float factor, bool isFinished) { Set(Color.Lerp(from, to, factor)); }

	public override void SetCurrentValueToStart () { Set(from); }

	public override void SetCurrentValueToEnd () { Set(to); }
}
