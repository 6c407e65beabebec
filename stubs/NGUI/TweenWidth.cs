// Stand-in for NGUI's TweenWidth: tweens the width of the widget on the same object.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	void Set (int value) { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.width = value; }

	protected override void OnUpdate (float factor, bool isFinished) { Set(Mathf.RoundToInt(from * (1f - factor) + to * factor)); }

	public override void SetCurrentValueToStart () { Set(from); }

	public override void SetCurrentValueToEnd () { Set(to); }
}
