// Stand-in for Unity's AndroidJNI and jvalue (UnityEngine): the JNI calls the plug-in bridge makes,
// backed by handle tables and dispatched to the C# stand-ins of the Java classes (AndroidDevice.JavaVM).
using System;
using System.Collections.Generic;
using AndroidDevice;

namespace UnityEngine
{
	/// <summary>
	/// Fields are separate here, unlike Unity's jvalue, whose fields share one slot, so setting one
	/// leaves the others as they were.
	/// </summary>
	public struct jvalue
	{
		public bool z;
		public int i;
		public long j;
		public float f;
		public IntPtr l;
	}

	public static class AndroidJNI
	{
		// Member ids are interned (stable, as in JNI); classes, strings, arrays and object fields are
		// local references. The scripts' thread never returns to Java, so its local reference table
		// only empties by DeleteLocalRef and PopLocalFrame; like the device's, it holds 512 at most.
		static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
		static readonly Dictionary<string, IntPtr> interned = new Dictionary<string, IntPtr>();
		static readonly List<IntPtr> locals = new List<IntPtr>();
		static readonly Stack<int> frames = new Stack<int>();
		const int LocalCapacity = 512;
		static long next = 0x1000;

		sealed class ClassRef { public string name; }
		sealed class MemberRef { public string cls, name, sig; }

		static IntPtr Add(object o)
		{
			lock (handles) {
				IntPtr h = new IntPtr(next++);
				handles[h] = o;
				return h;
			}
		}

		static IntPtr Intern(string key, Func<object> make)
		{
			lock (handles) {
				IntPtr h;
				if (!interned.TryGetValue(key, out h)) {
					h = Add(make());
					interned[key] = h;
				}
				return h;
			}
		}

		static IntPtr Local(object o)
		{
			lock (handles) {
				if (locals.Count >= LocalCapacity)
					throw new InvalidOperationException("JNI ERROR (app bug): local reference table overflow (max=" + LocalCapacity + ")");
				IntPtr h = Add(o);
				locals.Add(h);
				return h;
			}
		}

		public static void DeleteLocalRef(IntPtr obj)
		{
			lock (handles) {
				if (locals.Remove(obj))
					handles.Remove(obj);
			}
		}

		/// <summary>
		/// The capacity is ignored and 0 returned; the JNI call behind Unity's reserves that
		/// capacity and returns a negative value when it cannot.
		/// </summary>
		public static int PushLocalFrame(int capacity)
		{
			lock (handles) frames.Push(locals.Count);
			return 0;
		}

		/// <summary>Frees every local reference made since the matching push; result lives on as a new one.</summary>
		public static IntPtr PopLocalFrame(IntPtr result)
		{
			object kept = Get(result);
			lock (handles) {
				int mark = frames.Pop();
				while (locals.Count > mark) {
					handles.Remove(locals[locals.Count - 1]);
					locals.RemoveAt(locals.Count - 1);
				}
			}
			return ToJava(kept);
		}

		static object Get(IntPtr h)
		{
			if (h == IntPtr.Zero) return null;
			lock (handles) return handles[h];
		}

		public static int AttachCurrentThread() { return 0; }

		public static IntPtr FindClass(string name)
		{
			JavaVM.Class(name);
			return Local(new ClassRef { name = name });
		}

		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig)
		{
			string cls = ((ClassRef)Get(clazz)).name;
			JavaVM.Class(cls).Method(name, sig);
			return Intern("method:" + cls + "." + name + sig, () => new MemberRef { cls = cls, name = name, sig = sig });
		}

		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig)
		{
			string cls = ((ClassRef)Get(clazz)).name;
			JavaVM.Class(cls).Field(name, sig);
			return Intern("field:" + cls + "." + name + ":" + sig, () => new MemberRef { cls = cls, name = name, sig = sig });
		}

		public static IntPtr GetStaticObjectField(IntPtr clazz, IntPtr fieldID)
		{
			MemberRef f = (MemberRef)Get(fieldID);
			return ToJava(JavaVM.Class(f.cls).Field(f.name, f.sig)());
		}

		public static IntPtr NewStringUTF(string bytes) { return ToJava(bytes); }

		public static IntPtr ToByteArray(byte[] array) { return ToJava(array == null ? null : array.Clone()); }

		public static IntPtr NewObjectArray(int size, IntPtr clazz, IntPtr obj)
		{
			object[] array = new object[size];
			for (int i = 0; i < size; i++) array[i] = Get(obj);
			return Local(array);
		}

		public static void SetObjectArrayElement(IntPtr array, int index, IntPtr obj)
		{
			((object[])Get(array))[index] = Get(obj);
		}

		public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { Call(methodID, args); }

		public static bool CallStaticBooleanMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return (bool)Call(methodID, args); }

		public static int CallStaticIntMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return (int)Call(methodID, args); }

		public static float CallStaticFloatMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return (float)Call(methodID, args); }

		public static string CallStaticStringMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return (string)Call(methodID, args); }

		static IntPtr ToJava(object o) { return o == null ? IntPtr.Zero : Local(o); }

		static object Call(IntPtr methodID, jvalue[] args)
		{
			MemberRef m = (MemberRef)Get(methodID);
			List<char> types = ParamTypes(m.sig);
			object[] values = new object[types.Count];
			for (int i = 0; i < types.Count; i++) {
				switch (types[i]) {
					case 'I': values[i] = args[i].i; break;
					case 'J': values[i] = args[i].j; break;
					// Boolean, float and other primitive parameters are read from l here, so they
					// arrive as null; Unity's call passes z, f and the rest as JNI values.
					default: values[i] = Get(args[i].l); break;
				}
			}
			return JavaVM.Class(m.cls).Method(m.name, m.sig)(values);
		}

		// One char per parameter: the primitive's letter, or 'L' for any object or array.
		static List<char> ParamTypes(string sig)
		{
			List<char> types = new List<char>();
			int i = 1;
			while (sig[i] != ')') {
				if (sig[i] == '[') {
					while (sig[i] == '[') i++;
					if (sig[i] == 'L') i = sig.IndexOf(';', i);
					types.Add('L');
				} else if (sig[i] == 'L') {
					i = sig.IndexOf(';', i);
					types.Add('L');
				} else {
					types.Add(sig[i]);
				}
				i++;
			}
			return types;
		}
	}
}
