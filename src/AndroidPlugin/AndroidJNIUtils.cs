using System;
using UnityEngine;

namespace AndroidPlugin {
	static class AndroidJNIUtils {

		/// <summary>
		/// Null input gives IntPtr.Zero, a Java null; otherwise each element becomes a new Java
		/// string.
		/// </summary>
		public static IntPtr NewStringArray(String[] values) {
			if (values != null) {
				IntPtr stringClass = AndroidJNI.FindClass("java/lang/String");
				IntPtr ret = AndroidJNI.NewObjectArray(values.Length, stringClass, IntPtr.Zero);
				AndroidJNI.DeleteLocalRef(stringClass);
				for (int i=0; i < values.Length; i++) {
					IntPtr value = AndroidJNI.NewStringUTF(values[i]);
					AndroidJNI.SetObjectArrayElement(ret, i, value);
					AndroidJNI.DeleteLocalRef(value);
				}
				return ret;
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// Pushes a JNI local frame that is popped when the result is disposed, so that the local
		/// references a wrapper makes (its class, its Java strings) are freed when it returns: the
		/// game's thread does not return to Java, which would free them.
		/// </summary>
		public static LocalFrame PushLocalFrame() {
			AndroidJNI.PushLocalFrame(8);
			return new LocalFrame();
		}

		public struct LocalFrame : IDisposable {
			public void Dispose() {
				AndroidJNI.PopLocalFrame(IntPtr.Zero);
			}
		}

	}
	
} // namespace
