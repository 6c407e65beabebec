// Stand-in for the Java classes of the game's Android plug-in and of Unity's Android player: up/Core,
// up/Adskit, up/Zalrivia, up/Analytics, com/renrivan/mmusiaunity/Plugin, com/unity3d/player/UnityPlayer
// and java/lang/String. Plain answers for a phone that is not an Amazon device, has no other package
// installed and keeps its device id under persistentDataPath.
// Everything they are asked is printed on a "[device]" line.
using System;
using System.Collections.Generic;
using System.IO;

namespace AndroidDevice
{
	internal sealed class DeviceCore : JavaClass
	{
		const string S = "Ljava/lang/String;";

		public DeviceCore() : base("up/Core")
		{
			Static("IsAmazon", "()Z", a => (object)false);
			Static("getDebug", "()Z", a => (object)false);
			Static("getPackageName", "()" + S, a => Device.PackageName);
			Static("getUniqueID", "()" + S, a => UniqueId());
			Static("showBrowser", "(" + S + ")V", a => Device.Print("browser: " + a[0]));
			Static("share", "(" + S + S + S + S + ")V", a => Device.Print("share: \"" + a[2] + "\" / \"" + a[1] + "\" / \"" + a[0] + "\" link " + a[3]));
		}

		// Made once per install, like ANDROID_ID, and kept in the app's folder.
		static string UniqueId()
		{
			string file = Path.Combine(Device.Folder, "device_id");
			if (!File.Exists(file))
				File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
			return File.ReadAllText(file).Trim();
		}
	}

	/// <summary>Banner ads, shown or hidden per index.</summary>
	internal sealed class DeviceAdskit : JavaClass
	{
		readonly HashSet<int> shown = new HashSet<int>();

		public DeviceAdskit() : base("up/Adskit")
		{
			Static("showAds", "(I)V", a => { shown.Add((int)a[0]); Device.Print("ads: banner #" + a[0] + " shown"); });
			Static("hideAds", "(I)V", a => { shown.Remove((int)a[0]); Device.Print("ads: banner #" + a[0] + " hidden"); });
		}

		/// <summary>Whether the banner at that index is on screen now.</summary>
		internal static bool IsShown(int index) { return ((DeviceAdskit)JavaVM.Class("up/Adskit")).shown.Contains(index); }
	}

	internal sealed class DeviceZalrivia : JavaClass
	{
		public DeviceZalrivia() : base("up/Zalrivia")
		{
			Static("showOtherGames", "()V", a => Device.Print("zalrivia: other games (store page of the publisher)"));
		}
	}

	internal sealed class DeviceAnalytics : JavaClass
	{
		public DeviceAnalytics() : base("up/Analytics")
		{
			Static("trackPage", "(Ljava/lang/String;)V", a => Device.Print("track: " + a[0]));
		}
	}

	/// <summary>Package look-ups: nothing but the game itself is installed.</summary>
	internal sealed class DevicePackages : JavaClass
	{
		public DevicePackages() : base("com/renrivan/mmusiaunity/Plugin")
		{
			Static("packages", "(Landroid/content/Context;Ljava/lang/String;)Z", a => {
				bool installed = (string)a[1] == Device.PackageName;
				Device.Print("packages: " + a[1] + (installed ? " installed" : " not installed"));
				return installed;
			});
		}
	}

	internal sealed class DeviceUnityPlayer : JavaClass
	{
		readonly object activity = new object();

		public DeviceUnityPlayer() : base("com/unity3d/player/UnityPlayer")
		{
			StaticField("currentActivity", "Landroid/app/Activity;", () => activity);
		}
	}

	internal sealed class DeviceJavaString : JavaClass
	{
		public DeviceJavaString() : base("java/lang/String") { }
	}
}
