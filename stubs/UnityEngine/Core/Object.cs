// Stand-in for Unity's UnityEngine.Object: names, "fake null" once destroyed, Destroy at the end of the
// frame, DontDestroyOnLoad, Instantiate (clones a whole hierarchy, remapping inner references) and
// FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		internal bool m_DestroyPending;   // Destroy(obj) called, done at the end of the frame
		string m_Name = "";

		// A live engine object; a Component made with `new` and never attached is not one (as in Unity).
		internal virtual bool IsLiveObject => !m_Destroyed;

		public string name
		{
			get => GetName();
			set => SetName(value);
		}

		internal virtual string GetName() => m_Name;
		internal virtual void SetName(string value) => m_Name = value ?? "";

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = x is null || !x.IsLiveObject;
			bool yNull = y is null || !y.IsLiveObject;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		public static implicit operator bool(Object exists) => !(exists is null) && exists.IsLiveObject;

		public override bool Equals(object other)
		{
			if (other is Object o) return this == o;
			return other == null && !IsLiveObject;
		}

		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj)
		{
			if (obj is null || obj.m_Destroyed) return;
			obj.m_DestroyPending = true;
			EngineHost.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go is null) return;
			if (go.transform.m_Parent is not null)
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else go.m_DontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineHost.FindAll(type)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		// The array's element type is the type asked for, so Unity-style casts like (GameObject[]) work.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>(EngineHost.FindAll(type));
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
	}

	// Instantiate: copies GameObjects (name, tag, active), transforms and components with their
	// fields; references to objects inside the cloned hierarchy (also inside arrays, lists and
	// [Serializable] class instances) point at the copies, others stay as they are.
	static class Cloner
	{
		static readonly object Keep = new object();

		internal static Object Clone(Object original)
		{
			if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			// Only GameObjects and components can be cloned in this stub; Unity's Instantiate also
			// copies other objects, such as ScriptableObjects and materials.
			if (srcRoot is null) throw new ArgumentException("Instantiate of " + original.GetType().Name + " is not supported.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
			GameObject root;
			EngineHost.s_Suspend++;
			try
			{
				root = CloneTree(srcRoot, map, pairs);
				root.name = srcRoot.name + "(Clone)";
				Transform st = srcRoot.transform;
				root.transform.SetLocal(st.position, st.rotation, st.localScale);
				foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
			}
			finally { EngineHost.s_Suspend--; }
			EngineHost.Refresh(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform st = src.transform;
			go.transform.SetLocal(st.localPosition, st.localRotation, st.localScale);
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in st.m_Children)
			{
				if (child.m_Destroyed) continue;
				GameObject cc = CloneTree(child.gameObject, map, pairs);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			for (Type t = src.GetType(); t is not null && !EngineHost.IsEngineBase(t); t = t.BaseType)
				CopyDeclared(t, src, dst, map);
		}

		static void CopyDeclared(Type t, object src, object dst, Dictionary<object, object> map)
		{
			// Every instance field is copied here, public or private, serialized or not (only
			// types that Remap returns as Keep are skipped); Unity's Instantiate copies only
			// serialized fields, so other fields start from their initializers.
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				object v = Remap(f.GetValue(src), map);
				if (!ReferenceEquals(v, Keep)) f.SetValue(dst, v);
			}
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || t.IsPointer) return v;
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array arr)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				map[v] = copy;
				for (int i = 0; i < arr.Length; i++)
				{
					object e = Remap(arr.GetValue(i), map);
					copy.SetValue(ReferenceEquals(e, Keep) ? null : e, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				map[v] = copy;
				foreach (object e in (IList)v)
				{
					object r = Remap(e, map);
					copy.Add(ReferenceEquals(r, Keep) ? null : r);
				}
				return copy;
			}
			if (Serializer.IsSerializableClass(t))
			{
				object copy;
				try { copy = Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(t); }
				map[v] = copy;
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					CopyDeclared(b, v, copy, map);
				return copy;
			}
			// Not something Unity serializes (dictionaries, delegates, ...): the copy keeps its own.
			return Keep;
		}
	}
}
