// Stand-in for NGUI's NGUITools helpers (camera corners in world units, AddChild), plus the
// point conversions the NGUI stand-ins share.
using UnityEngine;

public static class NGUITools
{
	/// The camera's view rectangle at its own depth, in world units: bottom-left, top-left, top-right, bottom-right.
	public static Vector3[] GetWorldCorners (Camera cam)
	{
		Vector2 half = ViewHalfSize(cam);
		Vector3 c = cam.transform.position;
		return new Vector3[] {
			new Vector3(c.x - half.x, c.y - half.y, c.z),
			new Vector3(c.x - half.x, c.y + half.y, c.z),
			new Vector3(c.x + half.x, c.y + half.y, c.z),
			new Vector3(c.x + half.x, c.y - half.y, c.z) };
	}

	/// Half the width and height of an orthographic camera's view, in world units (screen aspect).
	internal static Vector2 ViewHalfSize (Camera cam)
	{
		float h = cam.orthographicSize;
		return new Vector2(h * cam.aspect, h);
	}

	/// World point under a screen position (pixels from the bottom-left), for an orthographic camera.
	internal static Vector3 ScreenToWorld (Camera cam, Vector2 screen)
	{
		Vector2 half = ViewHalfSize(cam);
		Vector3 c = cam.transform.position;
		float fx = Screen.width > 0 ? screen.x / Screen.width : 0.5f;
		float fy = Screen.height > 0 ? screen.y / Screen.height : 0.5f;
		return new Vector3(c.x + (fx * 2f - 1f) * half.x, c.y + (fy * 2f - 1f) * half.y, c.z);
	}

	/// Instantiates the prefab under the parent, with a local identity transform.
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
		}
		return go;
	}

	/// The camera drawing the interface that t belongs to: the UICamera under t's root, else a camera
	/// under that root, else the main camera.
	internal static Camera FindCameraFor (Transform t)
	{
		UICamera ui = t.root.GetComponentInChildren<UICamera>();
		Camera cam = ui != null ? ui.GetComponent<Camera>() : null;
		if (cam == null) cam = t.root.GetComponentInChildren<Camera>();
		return cam != null ? cam : Camera.main;
	}

	/// A point in t's local space taken to world space (t null: the point is already in world space).
	internal static Vector3 LocalToWorld (Transform t, Vector3 p) { return t != null ? t.TransformPoint(p) : p; }

	/// A world point taken into t's local space (t null: world space).
	internal static Vector3 WorldToLocal (Transform t, Vector3 p) { return t != null ? t.InverseTransformPoint(p) : p; }
}
