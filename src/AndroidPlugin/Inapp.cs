using System;
using UnityEngine;

namespace AndroidPlugin
{
	/// <summary>
	/// Google Play billing of the plug-in (Java class up/Inapp). Answers come back as the Inapp_*
	/// callbacks: init with Inapp_onBillingSupported, purchase with Inapp_onItemPurchaseOK or
	/// Inapp_onItemPurchaseNOK, restore with Inapp_onItemPurchaseOK per owned item or Inapp_onEmptyOrder.
	/// </summary>
	public static class Inapp {
		private const string CN = "up/Inapp";

		public static void init(string[] itemIds) {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			var pcls = AndroidJNI.FindClass(Inapp.CN);
			var method = AndroidJNI.GetStaticMethodID(pcls,"init","([Ljava/lang/String;)V");
			AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
					new jvalue(){l = AndroidJNIUtils.NewStringArray(itemIds)}
			});
		}

		public static void purchase(string itemId) {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			var pcls = AndroidJNI.FindClass(Inapp.CN);
			var method = AndroidJNI.GetStaticMethodID(pcls,"purchase","(Ljava/lang/String;)V");
			AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
					new jvalue(){l = AndroidJNI.NewStringUTF(itemId)}
			});
		}

		public static void restore() {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			var pcls = AndroidJNI.FindClass(Inapp.CN);
			var method = AndroidJNI.GetStaticMethodID(pcls,"restore","()V");
			AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {

			});
		}
	}
} // namespace
