// Stand-in for NGUI's UIPanel: groups widgets under an alpha; optionally clips to a rectangle
// (baseClipRegion: centre x, y and size z, w in the panel's space; a zero size means no clipping).
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved (UIPanel panel);

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector4 mClipRegion = Vector4.zero;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	/// Called when clipOffset changes (scroll views move the panel and shift the clip back).
	public OnClippingMoved onClipMove;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Vector4 baseClipRegion { get { return mClipRegion; } set { mClipRegion = value; } }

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

	public bool hasClipping { get { return mClipRegion.z > 0f && mClipRegion.w > 0f; } }

	/// The clip rectangle in the panel's space: bottom-left, top-left, top-right, bottom-right.
	internal Vector3[] localClipCorners
	{
		get
		{
			float cx = mClipRegion.x + mClipOffset.x, cy = mClipRegion.y + mClipOffset.y;
			float hx = mClipRegion.z * 0.5f, hy = mClipRegion.w * 0.5f;
			return new Vector3[] { new Vector3(cx - hx, cy - hy, 0f), new Vector3(cx - hx, cy + hy, 0f),
				new Vector3(cx + hx, cy + hy, 0f), new Vector3(cx + hx, cy - hy, 0f) };
		}
	}

	/// The clip rectangle, or without clipping the view of the camera drawing the panel.
	public override Vector3[] worldCorners
	{
		get
		{
			if (hasClipping)
			{
				Vector3[] c = localClipCorners;
				for (int i = 0; i < 4; ++i) c[i] = NGUITools.LocalToWorld(transform, c[i]);
				return c;
			}
			Camera cam = NGUITools.FindCameraFor(transform);
			return cam != null ? NGUITools.GetWorldCorners(cam) : new Vector3[] { transform.position, transform.position, transform.position, transform.position };
		}
	}

	/// Anchored sides move the clip rectangle's edges (a panel without clipping has no rectangle of its own).
	protected override void OnAnchor (float? left, float? right, float? bottom, float? top)
	{
		if (!hasClipping) return;
		Vector3 p = transform.localPosition;
		Vector3[] c = localClipCorners;
		float l = left.HasValue ? left.Value - p.x : c[0].x, r = right.HasValue ? right.Value - p.x : c[2].x;
		float b = bottom.HasValue ? bottom.Value - p.y : c[0].y, t = top.HasValue ? top.Value - p.y : c[2].y;
		mClipRegion = new Vector4((l + r) * 0.5f - mClipOffset.x, (b + t) * 0.5f - mClipOffset.y, r - l, t - b);
	}

	/// Moves the target so the widgets under it lie within the clip rectangle (or line up with its
	/// top-left edge when larger). Returns whether it moved.
	public bool ConstrainTargetToBounds (Transform target, bool immediate)
	{
		if (!hasClipping || target == null) return false;
		UIWidget[] widgets = target.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return false;
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f), max = new Vector3(float.MinValue, float.MinValue, 0f);
		foreach (UIWidget w in widgets)
			foreach (Vector3 wc in w.worldCorners)
			{
				Vector3 p = NGUITools.WorldToLocal(transform, wc);
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		Vector3[] clip = localClipCorners;
		Vector3 offset = new Vector3(
			ConstrainAxis(min.x, max.x, clip[0].x, clip[2].x, true),
			ConstrainAxis(min.y, max.y, clip[0].y, clip[2].y, false), 0f);
		if (offset.x == 0f && offset.y == 0f) return false;
		Vector3 worldFrom = NGUITools.LocalToWorld(transform, Vector3.zero);
		Vector3 worldTo = NGUITools.LocalToWorld(transform, offset);
		Vector3 moved = target.parent != null
			? NGUITools.WorldToLocal(target.parent, worldTo) - NGUITools.WorldToLocal(target.parent, worldFrom)
			: worldTo - worldFrom;
		target.localPosition = target.localPosition + moved;
		return true;
	}

	/// Offset along one axis: content smaller than the clip goes inside it; larger content keeps
	/// its left (or top) edge on the clip's.
	static float ConstrainAxis (float min, float max, float clipMin, float clipMax, bool horizontal)
	{
		if (max - min <= clipMax - clipMin)
		{
			if (min < clipMin) return clipMin - min;
			if (max > clipMax) return clipMax - max;
			return 0f;
		}
		return horizontal ? clipMin - min : clipMax - max;
	}
}
