using System;
using System.Globalization;
using System.Runtime.InteropServices;
namespace CalbeRen
{
	/// <summary>
	/// Represents a 24 bit signed integer.
	/// </summary>
	internal readonly partial struct Int24 : IComparable, IFormattable, IConvertible {
		/// <summary>
		/// Returns the int value of this instance.
		/// </summary>		
		public int ToRawInt ( ) {
			int result = 0;
			result |= LowWord;

			result |= HighByte << 16;

			return result;
		}
		public static Int24 FromUInt ( uint value ) {
			unsafe { return *( Int24* ) &value; }
		}
		/// <summary>
		/// Converts the string representation of a number in a specified style to its <see cref="int24" /> equivalent.
		/// </summary>
		/// <param name = "s"> A string containing a number to convert.</param>
		/// <param name = "style">A bitwise combination of enumeration values that indicates the style elements that can be present in s for the parse operation to succeed and that defines how to interpret the parsed number.</param>
		/// <returns> A 24-bit signed integer equivalent to the number contained in s as specified by style.</returns>
		/// <exception cref = "System.ArgumentException"> style is not a <see cref="NumberStyles" /> value.</exception>
		public static Int24 ParseWithStyles ( string s, NumberStyles style ) {
			return ParseWithStylesAndProvider ( s, style, null );
		}

		/// <summary>
		/// Converts the string representation of a number in a specified culture-specific format to its <see cref="int24" /> equivalent.
		/// </summary>
		/// <param name = "s"> A string containing a number to convert.</param>
		/// <param name = "provider"> An IFormatProvider implementation that supplies culture-specific formatting information about s.</param>
		/// <returns> A 24-bit signed integer equivalent to the number contained in s as specified by provider.</returns>
		public static Int24 ParseWithProvider ( string s, IFormatProvider provider )
		{
			return ParseWithStylesAndProvider ( s, NumberStyles.Integer, provider );
		}

		/// <summary>
		/// Converts the string representation of a number in a specified style and culture-specific format to its <see cref="int24" /> equivalent.
		/// </summary>
		/// <param name = "s">A string containing a number to convert.</param>
		/// <param name = "style">A bitwise combination of enumeration values that indicates the style elements that can be present in s for the parse operation to succeed and that defines how to interpret the parsed number.</param>
		/// <param name = "provider">An IFormatProvider implementation that supplies culture-specific formatting information about s.</param>
		/// <returns>A 24-bit signed integer equivalent to the number contained in s as specified by style and provider.</returns>
		public static Int24 ParseWithStylesAndProvider ( string s, NumberStyles style, IFormatProvider provider ) {
			return new Int24 ( int.Parse ( s, style, provider ) );
		}

		/// <summary>
		/// Converts the string representation of a number in a specified style and culture-specific format to its <see cref="int24" /> equivalent.
		/// A return value indicates whether the conversion succeeded or failed.
		/// </summary>
		/// <param name = "s">A string containing a number to convert.</param>
		/// <param name = "style">A bitwise combination of enumeration values that indicates the style elements that can be present in s for the parse operation to succeed and that defines how to interpret the parsed number.</param>
		/// <param name = "provider">An IFormatProvider implementation that supplies culture-specific formatting information about s.</param>
		/// <param name = "result">When this method returns, contains the 24-bit signed integer value equivalent to the number contained in s, if the conversion succeeded, or zero if the conversion failed. The conversion fails if the s parameter is null or is not in a valid format. This parameter is passed uninitialized.</param>
		/// <returns> true if s was converted successfully; otherwise, false.</returns>

		public static bool TryParseWithStyles ( string s, NumberStyles style, IFormatProvider provider, out Int24 result ) {
			try {
				result = ParseWithStylesAndProvider ( s, style, provider );
				return true;
			} catch ( Exception ) {
				result = default ( Int24 );
				return false;
			}
		}

		/// <summary>
		/// Converts the numeric value of this instance to its equivalent string representation using the specified format.
		/// </summary>
		/// <param name = "format">A numeric format string.</param>
		/// <returns>The string representation of the value of this instance as specified by format.</returns>
		/// <exception cref = "System.FormatException">format is invalid.</exception>
		public string FormatWith ( string format ) {
			return ToString ( format, ( IFormatProvider ) null );
		}
	}
}
