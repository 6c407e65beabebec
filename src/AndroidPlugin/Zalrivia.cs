/*
 * Calls static Java methods from C# through raw JNI, one public method per Java method. Each
 * method repeats the same sequence: attach the thread, push a local frame, find the class, resolve
 * the method by its name and JNI signature, convert any string arguments to Java strings, then
 * call. The frame is popped when the method returns, freeing the class and string references it
 * made. The methods keep no state, so they can be called in any order.
 */
using System;
using UnityEngine;
 
namespace AndroidPlugin {
	/// <summary>
	/// Thin static wrappers over static methods of the Java class named by CN. Every call attaches
	/// the calling thread and looks up the class and method again in a local frame popped on return,
	/// so no JNI handle is kept between calls.
	/// </summary>
	public class Zalrivia {

		/// <summary>
		/// JNI class names use slashes as package separators, not dots.
		/// </summary>
		const string CN = "up/Zalrivia";

		/// <summary>
		/// Marked obsolete, so calls to it compile with a warning but still work.
		/// </summary>
		[System.Obsolete("Use native code instead")]
		public static void showAbout(string title, string html) {
			AndroidJNI.AttachCurrentThread();
			// Pushed after attaching, since JNI frames belong to the attached thread; disposing it
			// at the end of the method pops the frame and frees the references made below.
			using var frame = AndroidJNIUtils.PushLocalFrame();
			IntPtr clazz = AndroidJNI.FindClass (CN);
			// The signature means two Java strings and a void return; it must match the Java
			// method exactly, or the method lookup fails.
			IntPtr methodId = AndroidJNI.GetStaticMethodID(clazz, "showAbout", "(Ljava/lang/String;Ljava/lang/String;)V");
			jvalue[] p = new jvalue[2];
			// Each NewStringUTF result is a local reference held only by the frame pushed above,
			// so it stays valid through the call and is freed on return.
			p[0].l = AndroidJNI.NewStringUTF(title);
			p[1].l = AndroidJNI.NewStringUTF(html);
			AndroidJNI.CallStaticVoidMethod(clazz, methodId, p);
		}

		public static void showMoreGames() {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			IntPtr clazz = AndroidJNI.FindClass (CN);
			IntPtr methodId = AndroidJNI.GetStaticMethodID(clazz, "showMoreGames", "()V");
			// A zero-length argument array matches the empty parameter list in the ()V signature.
			AndroidJNI.CallStaticVoidMethod(clazz, methodId, new jvalue[0]);
		}

		public static void showOtherGames() {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			IntPtr clazz = AndroidJNI.FindClass (CN);
			IntPtr methodId = AndroidJNI.GetStaticMethodID(clazz, "showOtherGames", "()V");
			AndroidJNI.CallStaticVoidMethod(clazz, methodId, new jvalue[0]);
		}

		public static void showNews() {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			IntPtr clazz = AndroidJNI.FindClass (CN);
			IntPtr methodId = AndroidJNI.GetStaticMethodID(clazz, "showNews", "()V");
			AndroidJNI.CallStaticVoidMethod(clazz, methodId, new jvalue[0]);
		}

		public static void sendAppOfTheDay() {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			IntPtr clazz = AndroidJNI.FindClass (CN);
			IntPtr methodId = AndroidJNI.GetStaticMethodID(clazz, "sendAppOfTheDay", "()V");
			AndroidJNI.CallStaticVoidMethod(clazz, methodId, new jvalue[0]);
		}
		
		/// <summary>
		/// Takes one Java string, converted from idstr before the call.
		/// </summary>
		public static void logAppOfDayClick(string idstr) {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			IntPtr clazz = AndroidJNI.FindClass (CN);
			IntPtr methodId = AndroidJNI.GetStaticMethodID(clazz, "logAppOfDayClick", "(Ljava/lang/String;)V");
			jvalue[] p = new jvalue[1];
			p[0].l = AndroidJNI.NewStringUTF(idstr);
			AndroidJNI.CallStaticVoidMethod(clazz, methodId, p);
		}

		[System.Obsolete("Use native code instead")]
		public static void showAsk4Rate() {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			IntPtr clazz = AndroidJNI.FindClass (CN);
			IntPtr methodId = AndroidJNI.GetStaticMethodID(clazz, "showAsk4Rate", "()V");
			AndroidJNI.CallStaticVoidMethod(clazz, methodId, new jvalue[0]);
		}

		[System.Obsolete("Use native code instead")]
		public static void startAsk4Rate() {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			IntPtr clazz = AndroidJNI.FindClass (CN);
			IntPtr methodId = AndroidJNI.GetStaticMethodID(clazz, "startAsk4Rate", "()V");
			AndroidJNI.CallStaticVoidMethod(clazz, methodId, new jvalue[0]);
		}
	}
} // namespace
