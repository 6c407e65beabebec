// Stand-in for NGUI's TweenScale: tweens the transform's local scale from 'from' to 'to'.
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	void Set (Vector3 value) { transform.localScale = value; }

	protected override void OnUpdate (float factor, bool isFinished) { Set(from * (1f - factor) + to * factor); }

	public override void SetCurrentValueToStart () { Set(from); }

	public override void SetCurrentValueToEnd () { Set(to); }
}
