using System;

namespace Mana
{
	/// <summary>
	/// Conversions of the values that logs and master texts carry: a flag as 0 or 1, an enum
	/// member from its name.
	/// </summary>
	public static class DataUtil
	{
		public static int ConvertToInt(bool value)
		{
			return value ? 1 : 0;
		}

		/// <summary>
		/// Throws ArgumentException when the text names no member of T.
		/// </summary>
		public static T ConvertToEnum<T>(string name) where T : struct
		{
			return (T)Enum.Parse(typeof(T), name);
		}
	}
}
