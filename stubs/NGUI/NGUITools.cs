// Stand-in for NGUI's NGUITools helpers (camera corners in world units, AddChild), plus the
// camera lookup and point conversion the NGUI stand-ins share.
using UnityEngine;

public static class NGUITools
{
	/// The (orthographic) camera's view rectangle at its own depth, in world units: bottom-left, top-left,
	/// top-right, bottom-right.
	public static Vector3[] GetWorldCorners (Camera cam)
	{
		Vector2 half = new Vector2(cam.orthographicSize * cam.aspect, cam.orthographicSize);
		Vector3 c = cam.transform.position;
		return new Vector3[] {
			new Vector3(c.x - half.x, c.y - half.y, c.z),
			new Vector3(c.x - half.x, c.y + half.y, c.z),
			new Vector3(c.x + half.x, c.y + half.y, c.z),
			new Vector3(c.x + half.x, c.y - half.y, c.z) };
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

	/// A world point taken into t's local space (t null: world space).
	internal static Vector3 WorldToLocal (Transform t, Vector3 p) { return t != null ? t.InverseTransformPoint(p) : p; }
}
