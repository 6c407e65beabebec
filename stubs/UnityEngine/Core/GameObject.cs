// Stand-in for Unity's GameObject (UnityEngine): name, tag, layer, transform, active state with
// OnEnable/OnDisable cascading, components, SendMessage and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public sealed class GameObject : Object
	{
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		internal bool m_IsPrefab;
		internal readonly List<Component> m_Components = new List<Component>();
		readonly Transform m_Transform;
		string m_Tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Components.Add(m_Transform);
			m_Transform.m_GameObject = this;
			EngineHost.Register(this);
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;

		public string tag
		{
			get => m_Tag;
			// Any string is accepted as a tag here, and null or empty becomes "Untagged"; Unity
			// throws when the tag is not defined in its tag list.
			set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
		}

		public bool activeSelf => m_ActiveSelf;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t is not null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineHost.Refresh(this);
		}

		// ---- components ----

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return null;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Serializer.ApplyDefaults(c);
			Attach(c);
			// [RequireComponent(typeof(X))]: X is added first when missing, as in Unity.
			foreach (object a in componentType.GetCustomAttributes(true))
				if (a.GetType().Name == "RequireComponent")
					foreach (var f in a.GetType().GetFields())
						if (f.GetValue(a) is Type req && GetComponent(req) == null)
							AddComponent(req);
			EngineHost.SyncComponent(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			foreach (T t in Collect<T>(false, false)) return t;
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(includeInactive, false).ToArray();

		public T GetComponentInParent<T>()
		{
			foreach (T t in Collect<T>(false, true)) return t;
			return default(T);
		}

		// Depth first, this object first; only objects active in the hierarchy unless includeInactive.
		List<T> Collect<T>(bool includeInactive, bool upwards)
		{
			List<T> list = new List<T>();
			if (upwards)
			{
				for (Transform t = m_Transform; t is not null; t = t.m_Parent)
					if (includeInactive || t.m_GameObject.activeInHierarchy) Gather(t.m_GameObject, list);
			}
			else Walk(this, includeInactive, list);
			return list;
		}

		static void Walk<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			Gather(go, list);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				if (!child.m_Destroyed) Walk(child.m_GameObject, includeInactive, list);
		}

		static void Gather<T>(GameObject go, List<T> list)
		{
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && c is T t) list.Add(t);
		}

		// ---- messages ----

		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Calls the method on every MonoBehaviour of this object (enabled or not), as Unity does.
		bool Deliver(string methodName, object value)
		{
			bool any = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed && Messages.Invoke(mb, methodName, value, true))
					any = true;
			return any;
		}

		// ---- finding ----

		// An active object by name, or by path ("A/B/C", "/Root/B") through the hierarchy.
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (go.name != parts[0] || (fromRoot && go.m_Transform.m_Parent is not null)) continue;
				Transform t = go.m_Transform;
				for (int i = 1; i < parts.Length && t is not null; i++) t = t.Child(parts[i]);
				if (t is not null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}
	}
}
