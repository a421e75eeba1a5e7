using System;
using System.Globalization;

namespace GarroTix.Core
{
	/// <summary>
	/// Parses the numbers and dates stored in data files and saves, always in the invariant culture.
	/// </summary>
	public static class DataHelper
	{
		public static int ParseInt(string value)
		{
			return int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static float ParseFloat(string value)
		{
			return float.Parse(value, CultureInfo.InvariantCulture);
		}

		public static double ParseDouble(string value)
		{
			return double.Parse(value, CultureInfo.InvariantCulture);
		}

		public static DateTime ParseDate(string value)
		{
			return DateTime.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}
