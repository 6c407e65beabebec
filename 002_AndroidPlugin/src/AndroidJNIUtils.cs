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
				IntPtr ret = AndroidJNI.NewObjectArray(values.Length, AndroidJNI.FindClass("java/lang/String"), IntPtr.Zero);
				for (int i=0; i < values.Length; i++) {
					AndroidJNI.SetObjectArrayElement(ret, i, AndroidJNI.NewStringUTF(values[i]));
				}
				return ret;
			}
			return IntPtr.Zero;
		}

	}
	
} // namespace
