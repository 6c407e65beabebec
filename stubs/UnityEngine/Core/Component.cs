// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): the component's
// object, enabled with OnEnable/OnDisable, coroutines, and messages found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		internal override bool IsLiveObject => !m_Destroyed && !(m_GameObject is null);
		internal override string GetName() => m_GameObject?.name;
		internal override void SetName(string value) { if (!(m_GameObject is null)) m_GameObject.name = value; }

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.transform;

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb) EngineHost.Sync(mb);
			}
		}

		public bool isActiveAndEnabled => m_Enabled && !(m_GameObject is null) && m_GameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_OnEnabled;   // OnEnable delivered and OnDisable not since
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!(m_GameObject is null) && !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			EngineHost.s_Coroutines.Add(co);
			co.Advance();
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this) routine.Stop();
		}
	}

	// Finds and calls message methods (Awake, Update, OnClick, ...) by name on private or public
	// instance methods of the behaviour's class and its bases, as Unity does.
	static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

		// argCount 0: a parameterless method; 1: prefer a one-parameter method, else a parameterless one.
		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			if (s_Cache.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
			MethodInfo none = null, one = null;
			for (Type t = type; t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && none == null) none = m;
					else if (n == 1 && one == null) one = m;
				}
			found = argCount == 1 ? one ?? none : none ?? one;
			s_Cache[(type, name, argCount)] = found;
			return found;
		}

		// Calls the message; a method returning IEnumerator is started as a coroutine. Exceptions are
		// logged and swallowed, like Unity. Returns whether the behaviour has such a method.
		internal static bool Invoke(MonoBehaviour mb, string name, object value, bool withArg)
		{
			MethodInfo m = Find(mb.GetType(), name, withArg ? 1 : 0);
			if (m == null) return false;
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				args = new[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
			}
			try
			{
				object r = m.Invoke(mb, args);
				if (r is IEnumerator routine && mb.IsLiveObject) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				EngineHost.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				EngineHost.LogException(e);
			}
			return true;
		}
	}
}
