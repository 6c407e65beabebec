/*
 * Calls the static trackPage of the Java class up/Analytics with the page name. Each call attaches
 * the thread, opens a local frame released on return, and looks up the class and method again.
 */
using System;
using UnityEngine;

namespace AndroidPlugin
{
	/// <summary>
	/// Page-view tracking of the plug-in (Java class up/Analytics).
	/// </summary>
	public static class Analytics {
		private const string CN = "up/Analytics";

		public static void trackPage(string page) {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			var pcls = AndroidJNI.FindClass(Analytics.CN);
			var method = AndroidJNI.GetStaticMethodID(pcls,"trackPage","(Ljava/lang/String;)V");
			AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
					new jvalue(){l = AndroidJNI.NewStringUTF(page)}
			});
		}
	}
} // namespace
