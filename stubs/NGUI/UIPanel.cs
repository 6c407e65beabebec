// Stand-in for NGUI's UIPanel: groups widgets under an alpha. Panels here do not clip (the scenes set
// no clip region), so a panel's rectangle is the view of the camera drawing it; its clip offset only
// tells listeners that the scroll view moved it.
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved (UIPanel panel);

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	/// Called when clipOffset changes (scroll views move the panel and shift the clip back).
	public OnClippingMoved onClipMove;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	/// The view of the camera drawing the panel, in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			Camera cam = NGUITools.FindCameraFor(transform);
			return cam != null ? NGUITools.GetWorldCorners(cam) : new Vector3[] { transform.position, transform.position, transform.position, transform.position };
		}
	}

	/// A panel has no rectangle of its own for anchors to move.
	protected override void OnAnchor (float? left, float? right, float? bottom, float? top) { }

	/// Without a clip rectangle there is nothing to keep the target within: it stays, and false is returned.
	public bool ConstrainTargetToBounds (Transform target, bool immediate) { return false; }
}
