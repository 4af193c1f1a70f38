/*
 * Static helpers for clamping, degree-to-radian conversion, base-3 conversion of bytes and linear
 * blending of floats, ints and rectangles. The int and rectangle blends route through the float
 * blend, so they all weight their inputs the same way. The two base-3 methods are independent,
 * though ToBase3 output can be read back by FromBase3.
 */
using System;

namespace DALROVIK.Util
{
	public static class DALROVIKMath
	{
		#region Bounds
		/// <summary>
		/// Checks the lower bound first, so when min is greater than max any x below min still
		/// yields min.
		/// </summary>
		public static int Clamp(int x, int min, int max)
		{
			if (x < min) return min;
			else if (x > max) return max;
			else return x;
		}
		#endregion
		
		#region Geometry
		public static double ToRadians(double degrees)
		{
			return degrees * (Math.PI / 180);
		}
		#endregion
		
		#region Base3
		/// <summary>
		/// Reads digits right to left, multiplying each by a growing power of three, e.g. "0102"
		/// gives 1*9 + 2 = 11; the long result is truncated to a byte.
		/// </summary>
		public static byte FromBase3(string number) {
			if (String.IsNullOrEmpty(number))
				return 0;
			
			number = number.ToUpperInvariant();
			
			long result = 0;
			long pow = 1;
			for (int i = number.Length - 1; i >= 0; --i) {
				var c = number[i];
				// A minus sign is honoured only as the first character; it negates whatever has
				// been summed so far and ends the loop.
				if (i == 0 && c == '-') {
					result = -result;
					break;
				}
				
				var digit = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(c);
				if (digit == -1)
					throw new ArgumentException("Invalid character in the arbitrary numeral system number", "number");

				result += digit * pow;
				pow *= 3;
			}
			
			return (byte)result;
		}
		public static string ToBase3(byte decimalNumber) {
			const int radix = 3;
			if (decimalNumber == 0)
				return "0000";
			
			// Digits are written from the end of a 64-char buffer backwards, e.g. 11 leaves
			// remainders 2, 0, 1 and yields "102".
			int index = 63;
			long currentNumber = Math.Abs((short)decimalNumber);
			char[] charArray = new char[64];
			
			while (currentNumber != 0) {
				int remainder = (int)(currentNumber % radix);
				charArray[index--] = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"[remainder];
				currentNumber /= radix;
			}
			
			return new String(charArray, index + 1, 64 - index - 1);
		}
		#endregion

		/// <summary>
		/// With amount 0 this returns to, and with amount 1 it returns from.
		/// </summary>
		public static float Lerp(float from, float to, float amount)
		{
			return to - (to - from) * amount;
		}

		public static int Lerp(int from, int to, float amount)
		{
			return (int)Lerp((float)from, (float)to, amount);
		}

		public static DALROVIKRect Lerp(DALROVIKRect from, DALROVIKRect to, float amount)
		{
			return new DALROVIKRect(
				Lerp(from.X, to.X, amount),
				Lerp(from.Y, to.Y, amount),
				Lerp(from.Width, to.Width, amount),
				Lerp(from.Height, to.Height, amount),
				true);
		}
	}
}
