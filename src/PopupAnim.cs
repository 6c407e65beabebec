using UnityEngine;

/// <summary>
/// Opens (forward) and closes (reverse) a popup panel by scaling it from 'from' to 'to'. Leave it
/// disabled in the scene: it runs when played and disables itself at the end, so isActiveAndEnabled
/// means "animating" to its callers.
/// </summary>
public class PopupAnim : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate (float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public override void SetCurrentValueToStart () { value = from; }

	public override void SetCurrentValueToEnd () { value = to; }
}
