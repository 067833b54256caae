using UnityEngine;

public static class EnumExtentions
{
	/// <summary>
	/// Throws ArgumentException when T is not an enum.
	/// </summary>
	public static void AssertIsEnum<T>() where T : struct
		{
			if (!typeof(T).IsEnum)
			{
				throw new System.ArgumentException("T must be an enumerated type");
			}
		}
		
		
		// Extension method to check that every flag in value is also set in flags
		public static bool IsSet<T>(this T value, T flags)
			where T : struct, System.IComparable, System.IConvertible
		{
			AssertIsEnum<T>();
			
			// Compares as Int32, so values outside that range throw OverflowException. Example:
			// value 0b0101 with flags 0b0111 gives true, and a zero value is always set.
			return (System.Convert.ToInt32(value) & System.Convert.ToInt32(flags)) == System.Convert.ToInt32(value);
		}
}
