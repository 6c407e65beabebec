// Stand-in for Unity's Collider and BoxCollider (UnityEngine): enabled, and the box's bounds in world
// units from its centre and size, the transform's position, rotation and lossyScale.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 scale = t.lossyScale;
				Quaternion rot = t.rotation;
				Vector3 e = Vector3.Scale(size, scale) * 0.5f;
				Vector3 ax = rot * new Vector3(e.x, 0f, 0f), ay = rot * new Vector3(0f, e.y, 0f), az = rot * new Vector3(0f, 0f, e.z);
				Vector3 ext = new Vector3(
					Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
					Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
					Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				Vector3 c = t.position + rot * Vector3.Scale(center, scale);
				return new Bounds(c, ext * 2f);
			}
		}
	}
}
