// Stand-in for NGUI's UIAnchor: keeps its object on a side of the camera's view (or of a container
// widget/panel), moved by relativeOffset (fractions of that rectangle) and pixelOffset (parent units).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;

	protected virtual void Start ()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraFor(transform);
		Update();
	}

	protected virtual void Update ()
	{
		Vector3[] c = Corners();
		if (c == null) return;
		float fx = (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) ? 0f :
			(side == Side.BottomRight || side == Side.Right || side == Side.TopRight) ? 1f : 0.5f;
		float fy = (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) ? 0f :
			(side == Side.TopLeft || side == Side.Top || side == Side.TopRight) ? 1f : 0.5f;
		fx += relativeOffset.x;
		fy += relativeOffset.y;
		Vector3 world = new Vector3(c[0].x + (c[2].x - c[0].x) * fx, c[0].y + (c[2].y - c[0].y) * fy, transform.position.z);
		Vector3 local = NGUITools.WorldToLocal(transform.parent, world);
		local.x += pixelOffset.x;
		local.y += pixelOffset.y;
		local.z = transform.localPosition.z;
		transform.localPosition = local;
		if (runOnlyOnce) enabled = false;
	}

	Vector3[] Corners ()
	{
		if (container != null)
		{
			UIRect r = container.GetComponent<UIRect>();
			if (r != null) return r.worldCorners;
		}
		return uiCamera != null ? NGUITools.GetWorldCorners(uiCamera) : null;
	}
}
