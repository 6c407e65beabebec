// Stand-in for NGUI's TweenPosition: tweens the transform's local position from 'from' to 'to'.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	void Set (Vector3 value) { transform.localPosition = value; }

	protected override void OnUpdate (float factor, bool isFinished) { Set(from * (1f - factor) + to * factor); }

	public override void SetCurrentValueToStart () { Set(from); }

	public override void SetCurrentValueToEnd () { Set(to); }
}
