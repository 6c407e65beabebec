// Stand-in for NGUI's UIRect: the anchoring base of widgets and panels (left/right/bottom/top anchors).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public enum AnchorUpdate { OnUpdate, OnStart }

	/// One side's anchor: a point at `relative` (0 = left/bottom, 1 = right/top) of the target's rectangle,
	/// moved by `absolute` pixels in the parent's space.
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint () { }
		public AnchorPoint (float relative) { this.relative = relative; }

		public void Set (float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public abstract float alpha { get; set; }

	public bool isAnchored
	{
		get
		{
			return leftAnchor.target != null || rightAnchor.target != null ||
				bottomAnchor.target != null || topAnchor.target != null;
		}
	}

	/// Anchors every side to the given object (relative and absolute values unchanged) and applies them.
	public void SetAnchor (GameObject go)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.target = t;
		rightAnchor.target = t;
		topAnchor.target = t;
		bottomAnchor.target = t;
		UpdateAnchors();
	}

	/// Applies the anchors now. (Targets' rectangles are looked up on every update, so nothing cached
	/// needs resetting first.)
	public void ResetAndUpdateAnchors () { UpdateAnchors(); }

	/// Places this rectangle from its anchors now.
	public void UpdateAnchors ()
	{
		if (!isAnchored) return;
		float? l = AnchorEdge(leftAnchor, true);
		float? r = AnchorEdge(rightAnchor, true);
		float? b = AnchorEdge(bottomAnchor, false);
		float? t = AnchorEdge(topAnchor, false);
		OnAnchor(l, r, b, t);
	}

	/// Position of an anchor's side in the parent's space, or null when the side has no target. The
	/// target is a camera (SetAnchor is given camera objects): its view's rectangle.
	float? AnchorEdge (AnchorPoint a, bool horizontal)
	{
		if (a.target == null) return null;
		Vector3[] c = NGUITools.GetWorldCorners(a.target.GetComponent<Camera>());
		for (int i = 0; i < 4; ++i) c[i] = NGUITools.WorldToLocal(transform.parent, c[i]);
		float lo = horizontal ? c[0].x : c[0].y;
		float hi = horizontal ? c[2].x : c[2].y;
		return lo + (hi - lo) * a.relative + a.absolute;
	}

	/// Applies the anchored sides (null = side not anchored).
	protected abstract void OnAnchor (float? left, float? right, float? bottom, float? top);

	protected virtual void Start ()
	{
		UpdateAnchors();
	}

	protected virtual void Update ()
	{
		if (updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors();
	}
}
