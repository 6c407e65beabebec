// Stand-in for what Unity's serializer gives a new component (UnityEngine): serialized fields (public,
// or [SerializeField]) left null become empty strings, empty arrays and lists, and new instances of
// [Serializable] classes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Serializer
	{
		internal static void ApplyDefaults(Component c)
		{
			for (Type t = c.GetType(); t is not null && !EngineHost.IsEngineBase(t); t = t.BaseType)
				Fill(t, c, 0);
		}

		static void Fill(Type declaring, object target, int depth)
		{
			foreach (FieldInfo f in declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsNotSerialized) continue;
				if (!f.IsPublic && !HasSerializeField(f)) continue;
				if (f.GetValue(target) != null) continue;
				object v = Default(f.FieldType, depth);
				if (v != null) f.SetValue(target, v);
			}
		}

		static bool HasSerializeField(FieldInfo f)
		{
			foreach (CustomAttributeData a in f.CustomAttributes)
				if (a.AttributeType.Name == "SerializeField") return true;
			return false;
		}

		// [Serializable], a script's own (not the runtime's), and not a delegate.
		internal static bool IsSerializableClass(Type t)
			=> t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;

		static object Default(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) return null;
			if (t.IsArray && t.GetArrayRank() == 1) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			// Unity stops nesting serializable classes at depth 7.
			if (depth < 7 && t.IsClass && !t.IsAbstract && IsSerializableClass(t)
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object o = Activator.CreateInstance(t, true);
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType) Fill(b, o, depth + 1);
				return o;
			}
			return null;
		}
	}
}
