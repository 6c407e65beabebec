// Stand-in for the Android device's Java side: the registry of Java-class stand-ins by class name, the
// device's printed log, its folder under persistentDataPath, and the callbacks sent back to Unity
// (UnitySendMessage to "AndroidEventHandler", binary payloads in the plug-in's little-endian Base64 format).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace AndroidDevice
{
	/// <summary>A Java class: static methods by name + JNI signature, static fields by name + type.</summary>
	internal abstract class JavaClass
	{
		readonly Dictionary<string, Func<object[], object>> methods = new Dictionary<string, Func<object[], object>>();
		readonly Dictionary<string, Func<object>> fields = new Dictionary<string, Func<object>>();
		public readonly string Name;

		protected JavaClass(string name) { Name = name; }

		protected void Static(string name, string sig, Func<object[], object> body) { methods[name + sig] = body; }

		protected void Static(string name, string sig, Action<object[]> body) { methods[name + sig] = a => { body(a); return null; }; }

		protected void StaticField(string name, string sig, Func<object> get) { fields[name + ":" + sig] = get; }

		public Func<object[], object> Method(string name, string sig)
		{
			Func<object[], object> m;
			if (!methods.TryGetValue(name + sig, out m))
				throw new MissingMethodException("java.lang.NoSuchMethodError: " + Name + "." + name + sig);
			return m;
		}

		public Func<object> Field(string name, string sig)
		{
			Func<object> f;
			if (!fields.TryGetValue(name + ":" + sig, out f))
				throw new MissingFieldException("java.lang.NoSuchFieldError: " + Name + "." + name + ":" + sig);
			return f;
		}
	}

	/// <summary>
	/// The running device. Its classes hold state for one install, so they are made anew whenever
	/// EngineHost.PersistentDataPath changes (a new data folder is a new device).
	/// </summary>
	internal static class JavaVM
	{
		static string session;
		static Dictionary<string, JavaClass> classes;

		public static JavaClass Class(string name)
		{
			string path = EngineHost.PersistentDataPath ?? ".";
			if (classes == null || session != path) {
				session = path;
				Device.Log.Clear();
				classes = new Dictionary<string, JavaClass>();
				foreach (JavaClass c in new JavaClass[] { new DeviceCore(), new DeviceAdskit(), new DeviceZalrivia(),
						new DeviceGameServices(), new DeviceBilling(), new DeviceAnalytics(), new DevicePackages(),
						new DeviceUnityPlayer(), new DeviceJavaString() })
					classes[c.Name] = c;
			}
			JavaClass cls;
			if (!classes.TryGetValue(name, out cls))
				throw new TypeLoadException("java.lang.NoClassDefFoundError: " + name);
			return cls;
		}
	}

	internal static class Device
	{
		/// <summary>Every line the device printed since the current device started.</summary>
		internal static readonly List<string> Log = new List<string>();

		internal const string PackageName = "com.renrivan.game.mahjong3";

		internal static void Print(string line)
		{
			Log.Add(line);
			Console.WriteLine("[device] " + line);
		}

		/// <summary>The app's private folder on the device, kept under persistentDataPath.</summary>
		internal static string Folder {
			get {
				string dir = Path.Combine(EngineHost.PersistentDataPath ?? ".", "device");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>Sends a callback the way the native plug-in does; the engine delivers it next frame.</summary>
		internal static void Send(string method, string param)
		{
			Print("-> AndroidEventHandler." + method + "(" + param + ")");
			EngineHost.UnitySendMessage("AndroidEventHandler", method, param);
		}

		/// <summary>Sends a binary payload (Base64), printing its size rather than its text.</summary>
		internal static void Send(string method, Wire payload)
		{
			string param = payload.Base64();
			Print("-> AndroidEventHandler." + method + "(" + Convert.FromBase64String(param).Length + " bytes)");
			EngineHost.UnitySendMessage("AndroidEventHandler", method, param);
		}
	}

	/// <summary>Writes the plug-in's binary payloads: little-endian numbers, Int32-prefixed UTF-8 strings and byte arrays.</summary>
	internal sealed class Wire
	{
		readonly MemoryStream stream = new MemoryStream();
		readonly BinaryWriter writer;

		public Wire() { writer = new BinaryWriter(stream); }

		public Wire Int(int v) { writer.Write(v); return this; }
		public Wire Short(short v) { writer.Write(v); return this; }
		public Wire Long(long v) { writer.Write(v); return this; }
		public Wire Bool(bool v) { writer.Write((byte)(v ? 1 : 0)); return this; }
		public Wire Str(string v) { return Bytes(v == null ? null : Encoding.UTF8.GetBytes(v)); }

		public Wire Bytes(byte[] v)
		{
			writer.Write(v == null ? 0 : v.Length);
			if (v != null) writer.Write(v);
			return this;
		}

		public string Base64() { writer.Flush(); return Convert.ToBase64String(stream.ToArray()); }
	}
}
