namespace Nix.Text
{
	public static class Utils
	{
		/// <summary>
		/// The number on at least four digits, zero-padded: 7 gives "0007", 12345 gives "12345".
		/// </summary>
		public static string int2String0000(int i)
		{
			return i.ToString("0000");
		}
	}
}

namespace Nix.Maths
{
	public static class Utils
	{
		/// <summary>
		/// Where value lies between min and max, in percent: getPercent(1f, 0.45f, 0f) gives 45.
		/// </summary>
		public static float getPercent(float max, float value, float min)
		{
			if (max == min)
				return 0f;
			return (value - min) * 100f / (max - min);
		}
	}
}
