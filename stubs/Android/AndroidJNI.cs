// Stand-in for Unity's AndroidJNI and jvalue (UnityEngine): the JNI calls the plug-in bridge makes,
// backed by handle tables and dispatched to the C# stand-ins of the Java classes (AndroidDevice.JavaVM).
using System;
using System.Collections.Generic;
using AndroidDevice;

namespace UnityEngine
{
	public struct jvalue
	{
		public bool z;
		public sbyte b;
		public char c;
		public short s;
		public int i;
		public long j;
		public float f;
		public double d;
		public IntPtr l;
	}

	public static class AndroidJNI
	{
		// Class and member ids are interned (stable, as in JNI); strings and arrays are local references.
		static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
		static readonly Dictionary<string, IntPtr> interned = new Dictionary<string, IntPtr>();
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

		internal static object Get(IntPtr h)
		{
			if (h == IntPtr.Zero) return null;
			lock (handles) {
				object o;
				if (!handles.TryGetValue(h, out o))
					throw new InvalidOperationException("JNI: invalid reference 0x" + h.ToString("x"));
				return o;
			}
		}

		static T Get<T>(IntPtr h, string what) where T : class
		{
			T o = Get(h) as T;
			if (o == null) throw new InvalidOperationException("JNI: 0x" + h.ToString("x") + " is not a " + what);
			return o;
		}

		public static int AttachCurrentThread() { return 0; }

		public static IntPtr FindClass(string name)
		{
			JavaVM.Class(name);
			return Intern("class:" + name, () => new ClassRef { name = name });
		}

		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig)
		{
			string cls = Get<ClassRef>(clazz, "class").name;
			JavaVM.Class(cls).Method(name, sig);
			return Intern("method:" + cls + "." + name + sig, () => new MemberRef { cls = cls, name = name, sig = sig });
		}

		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig)
		{
			string cls = Get<ClassRef>(clazz, "class").name;
			JavaVM.Class(cls).Field(name, sig);
			return Intern("field:" + cls + "." + name + ":" + sig, () => new MemberRef { cls = cls, name = name, sig = sig });
		}

		public static IntPtr GetStaticObjectField(IntPtr clazz, IntPtr fieldID)
		{
			MemberRef f = Get<MemberRef>(fieldID, "field id");
			return ToJava(JavaVM.Class(f.cls).Field(f.name, f.sig)());
		}

		public static IntPtr NewStringUTF(string bytes) { return bytes == null ? IntPtr.Zero : Add(bytes); }

		public static string GetStringUTFChars(IntPtr str) { return (string)Get(str); }

		public static IntPtr ToByteArray(byte[] array) { return array == null ? IntPtr.Zero : Add(array.Clone()); }

		public static IntPtr NewObjectArray(int size, IntPtr clazz, IntPtr obj)
		{
			Get<ClassRef>(clazz, "class");
			object[] array = new object[size];
			for (int i = 0; i < size; i++) array[i] = Get(obj);
			return Add(array);
		}

		public static void SetObjectArrayElement(IntPtr array, int index, IntPtr obj)
		{
			Get<object[]>(array, "object array")[index] = Get(obj);
		}

		public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { Call(clazz, methodID, args, 'V'); }

		public static bool CallStaticBooleanMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return (bool)Call(clazz, methodID, args, 'Z'); }

		public static int CallStaticIntMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return (int)Call(clazz, methodID, args, 'I'); }

		public static float CallStaticFloatMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return (float)Call(clazz, methodID, args, 'F'); }

		public static string CallStaticStringMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return (string)Call(clazz, methodID, args, 'L'); }

		public static IntPtr CallStaticObjectMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return ToJava(Call(clazz, methodID, args, 'L')); }

		static IntPtr ToJava(object o) { return o == null ? IntPtr.Zero : Add(o); }

		static object Call(IntPtr clazz, IntPtr methodID, jvalue[] args, char ret)
		{
			string cls = Get<ClassRef>(clazz, "class").name;
			MemberRef m = Get<MemberRef>(methodID, "method id");
			if (m.cls != cls)
				throw new InvalidOperationException("JNI: method " + m.name + " belongs to " + m.cls + ", called on " + cls);
			List<char> types = ParamTypes(m.sig);
			char declared = m.sig[m.sig.IndexOf(')') + 1];
			if ((ret == 'L' ? (declared != 'L' && declared != '[') : declared != ret))
				throw new InvalidOperationException("JNI: " + cls + "." + m.name + m.sig + " called as returning '" + ret + "'");
			if (args == null || args.Length != types.Count)
				throw new ArgumentException("JNI: " + cls + "." + m.name + m.sig + " takes " + types.Count + " arguments");
			object[] values = new object[types.Count];
			for (int i = 0; i < types.Count; i++) {
				switch (types[i]) {
					case 'Z': values[i] = args[i].z; break;
					case 'B': values[i] = args[i].b; break;
					case 'C': values[i] = args[i].c; break;
					case 'S': values[i] = args[i].s; break;
					case 'I': values[i] = args[i].i; break;
					case 'J': values[i] = args[i].j; break;
					case 'F': values[i] = args[i].f; break;
					case 'D': values[i] = args[i].d; break;
					default: values[i] = Get(args[i].l); break;
				}
			}
			return JavaVM.Class(cls).Method(m.name, m.sig)(values);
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
