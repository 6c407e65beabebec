// Stand-in for NGUI's EventDelegate: a call by method name on a target behaviour, with stored parameters.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	/// A stored argument for one of the method's parameters (null: the parameter's default).
	[System.Serializable]
	public class Parameter
	{
		public object value;

		public Parameter () { }
		public Parameter (object value) { this.value = value; }
	}

	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	MonoBehaviour mTarget;
	string mMethodName;
	Parameter[] mParameters;
	[System.NonSerialized] MethodInfo mMethod;

	public EventDelegate (MonoBehaviour target, string methodName) { Bind(target, methodName); }

	/// One slot per parameter of the target method.
	public Parameter[] parameters { get { return mParameters; } }

	void Bind (MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		mMethod = null;
		MethodInfo m = Method();
		ParameterInfo[] info = m != null ? m.GetParameters() : new ParameterInfo[0];
		mParameters = new Parameter[info.Length];
		for (int i = 0; i < info.Length; ++i) mParameters[i] = new Parameter();
	}

	/// The target's method of that name (looked up again when the target changed, e.g. in a copy).
	MethodInfo Method ()
	{
		if (ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName)) return null;
		if (mMethod != null && mMethod.DeclaringType.IsAssignableFrom(mTarget.GetType())) return mMethod;
		mMethod = null;
		for (System.Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
				if (m.Name == mMethodName) { mMethod = m; break; }
		return mMethod;
	}

	/// Calls the method; returns whether there was one to call.
	public bool Execute ()
	{
		MethodInfo method = mTarget != null ? Method() : null;
		if (method == null) return false;
		ParameterInfo[] info = method.GetParameters();
		object[] args = new object[info.Length];
		for (int i = 0; i < info.Length; ++i)
		{
			object v = i < mParameters.Length && mParameters[i] != null ? mParameters[i].value : null;
			if (v == null && info[i].HasDefaultValue) v = info[i].DefaultValue;
			else if (v == null && info[i].ParameterType.IsValueType) v = System.Activator.CreateInstance(info[i].ParameterType);
			args[i] = v;
		}
		try
		{
			method.Invoke(mTarget, args);
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	public override bool Equals (object obj)
	{
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		return ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName;
	}

	public override string ToString ()
	{
		return mTarget != null ? mTarget.GetType().Name + "/" + mMethodName : "null";
	}

	/// Runs every delegate of the list once (a snapshot: the list may change while it runs).
	public static void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}

	/// Adds the delegate unless an equal one is in the list already.
	public static EventDelegate Add (List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return d;
		list.Add(ev);
		return ev;
	}

	public static bool Remove (List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
		return false;
	}
}
