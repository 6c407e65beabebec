// Stand-in for Unity's Bounds, Plane and GeometryUtility (UnityEngine): axis-aligned boxes and camera frustum tests.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 size => extents * 2f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;

		public override string ToString() => "Center: " + center + ", Extents: " + extents;
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

		public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(normal, p) + distance;
	}

	public static class GeometryUtility
	{
		// Six planes facing inwards: left, right, bottom, top, near, far (Unity's order).
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 pos = t.position;
			Vector3 right = t.rotation * Vector3.right, up = t.rotation * Vector3.up, fwd = t.rotation * Vector3.forward;
			float h = camera.orthographicSize, w = h * camera.aspect;   // orthographic, as Camera
			return new[]
			{
				new Plane(right, pos - right * w),
				new Plane(-right, pos + right * w),
				new Plane(up, pos - up * h),
				new Plane(-up, pos + up * h),
				new Plane(fwd, pos + fwd * camera.nearClipPlane),
				new Plane(-fwd, pos + fwd * camera.farClipPlane),
			};
		}

		// True when the box is inside or crosses every plane.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane p in planes)
			{
				Vector3 e = bounds.extents;
				float r = e.x * Math.Abs(p.normal.x) + e.y * Math.Abs(p.normal.y) + e.z * Math.Abs(p.normal.z);
				if (p.GetDistanceToPoint(bounds.center) + r < 0f) return false;
			}
			return true;
		}
	}
}
