using System;

namespace AndroidPlugin
{
	/// <summary>
	/// The plug-in's alerts (messages pushed to the game), delivered by Core_onAlertsLoaded.
	/// </summary>
	public static class Alerts {
		public class Alert {
			/// <summary>Milliseconds since 1970, as the native side writes it.</summary>
			public long time;
			public String title;
			public String content;
			public String trackPage;
		}
	}
} // namespace
