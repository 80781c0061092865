/*
 * Bit-flag helpers for enums. Each method casts both the enum and the generic value to int through
 * object, then tests, compares, sets or clears bits. Add and Remove cast the int result back to T.
 */
using System;
namespace EnumExtensions
{
	public static class EnumerationExtensions
	{
		public static bool Has<T>(this Enum type, T value)
		{
			return (((int)(object)type & (int)(object)value) == (int)(object)value);
		}
		
		
		public static bool Is<T>(this Enum type, T value)
		{
			return (int)(object)type == (int)(object)value;
		}
		
		
		public static T Add<T>(this Enum type, T value)
		{
			return (T)(object)(((int)(object)type | (int)(object)value));
		}
		
		
		public static T Remove<T>(this Enum type, T value)
		{
			return (T)(object)(((int)(object)type & ~(int)(object)value));
		}
		
		
	}
}
