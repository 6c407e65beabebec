using UnityEngine;

public static class PluginProps
{
	public enum InAppType
	{
		InAppBuyed
	}

	/// <summary>
	/// An item sold in the store, by its store identifier.
	/// </summary>
	public class InAppItem
	{
		public string identifier;

		public InAppItem(string identifier)
		{
			this.identifier = identifier;
		}
	}
}
