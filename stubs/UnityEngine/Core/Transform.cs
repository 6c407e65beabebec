// Stand-in for Unity's Transform (UnityEngine): parent/children hierarchy, local and world position,
// rotation and scale, FindChild, Translate, Rotate, TransformPoint.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		internal void SetLocal(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			m_LocalPosition = position;
			m_LocalRotation = rotation;
			m_LocalScale = scale;
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get => m_Parent;
			set => SetParent(value, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p is null && m_Parent is null || ReferenceEquals(p, m_Parent)) return;
			for (Transform t = p; t is not null; t = t.m_Parent)
				if (ReferenceEquals(t, this)) throw new InvalidOperationException("Cannot parent a transform under its own child.");
			if (!(p is null) && !p.m_GameObject.m_IsPrefab && m_GameObject.m_IsPrefab)
				throw new InvalidOperationException("Cannot move prefab object '" + name + "' into the scene; Instantiate it.");
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (m_Parent is not null) EngineHost.RemoveRef(m_Parent.m_Children, this);
			m_Parent = p;
			p?.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p is null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (!(p is null) && p.m_GameObject.m_IsPrefab) EngineHost.MakePrefab(m_GameObject);
			EngineHost.Refresh(m_GameObject);
		}

		static float Div(float a, float b) => b == 0f ? a : a / b;

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent is not null) t = t.m_Parent;
				return t;
			}
		}

		public int childCount => m_Children.Count;

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}

		// A child by name, or a path of names ("A/B"); inactive children included.
		public Transform FindChild(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.Child(part);
				if (t is null) return null;
			}
			return t;
		}

		internal Transform Child(string n)
		{
			foreach (Transform c in m_Children)
				if (!c.m_Destroyed && c.name == n) return c;
			return null;
		}

		// ---- space ----

		public Vector3 localPosition
		{
			get => m_LocalPosition;
			set => m_LocalPosition = value;
		}

		/// <summary>
		/// This property can only be read in this stub; Unity's Transform.localRotation can also be
		/// set.
		/// </summary>
		public Quaternion localRotation => m_LocalRotation;

		public Vector3 localScale
		{
			get => m_LocalScale;
			set => m_LocalScale = value;
		}

		public Vector3 position
		{
			get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value);
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_LocalScale;
				for (Transform t = m_Parent; t is not null; t = t.m_Parent)
					s = new Vector3(s.x * t.m_LocalScale.x, s.y * t.m_LocalScale.y, s.z * t.m_LocalScale.z);
				return s;
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
			Vector3 v = m_LocalRotation * s + m_LocalPosition;
			return m_Parent is null ? v : m_Parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = m_Parent is null ? p : m_Parent.InverseTransformPoint(p);
			v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		// Moves along the object's own axes (Space.Self), as Unity's default.
		public void Translate(Vector3 translation) => position = position + rotation * translation;

		// Rotates by Euler angles about the object's own axes (Space.Self).
		public void Rotate(Vector3 eulerAngles) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles);
	}
}
