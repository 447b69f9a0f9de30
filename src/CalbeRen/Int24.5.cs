using System;
using System.Globalization;
using System.Runtime.InteropServices;
namespace CalbeRen
{
	/// <summary>
	/// Represents a 24 bit signed integer.
	/// </summary>
	[Serializable]
	[StructLayout ( LayoutKind.Sequential, Size = 3 )]
	internal readonly partial struct Int24 : IComparable, IFormattable, IConvertible {
		public Int24 ( int value ) {

			if ( value < MinValue || value > MaxValue )
				throw new OverflowException ();

			LowWord = ( ushort ) value;
			HighByte = ( sbyte ) ( value >> 16 );
		}
		/// <summary>
		/// Returns the int value of this instance.
		/// </summary>		
		public int ToRawInt ( ) {
			int result = 0;
			result |= LowWord;

			result |= HighByte << 16;

			return result;
		}
		static Int24 ( ) {
			MaxValue = FromUInt ( 0x00007fffffU );
			MinValue = FromUInt ( 0x0000800000U );
		}
		public static Int24 FromUInt ( uint value ) {
			unsafe { return *( Int24* ) &value; }
		}
		/// <summary>
		/// Converts the string representation of a number to its <see cref="int24" /> equivalent.
		/// </summary>
		/// <param name = "s"> A string containing a number to convert.</param>
		/// <returns> A 24-bit signed integer equivalent to the number contained in s.</returns>
		public static Int24 Parse ( string s ) {
			return ParseWithStylesAndProvider ( s, NumberStyles.Integer, null );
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
		/// Converts the string representation of a number to its <see cref="int24" /> equivalent.
		/// A return value indicates whether the conversion succeeded or failed.
		/// </summary>
		/// <param name = "s">A string containing a number to convert.</param>
		/// <param name = "result">When this method returns, contains the 24-bit signed integer value equivalent to the number contained in s, if the conversion succeeded, or zero if the conversion failed. The conversion fails if the s parameter is null or is not in a valid format. This parameter is passed uninitialized.</param>
		/// <returns> true if s was converted successfully; otherwise, false.</returns>
		public static bool TryParse ( string s, out Int24 result ) {
			return TryParseWithStyles ( s, NumberStyles.Any, null, out result );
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
		/// Compares this instance to a specified object and returns an integer that indicates whether this instance is less than, equal to, or greater than the specified object. 
		/// </summary>
		/// <param name = "obj">An object to compare, or null.</param>
		/// <returns></returns>
		public int CompareTo ( object obj ) {
			if ( obj != null )
			{
				Int24 other;
				if ( obj is Int24 )
					other = ( Int24 ) obj;
				else
					throw new ArgumentException ();
				return CompareTo ( other );
			}
			return CompareTo ( default ( Int24 ) );
		}
		/// <summary>
		/// Compares this instance to a specified <see cref="int24" /> object and returns an integer that indicates whether this instance is less than, equal to, or greater than the specified object.
		/// </summary>
		/// <param name = "value">An object to compare, or null.</param>
		/// <returns></returns>
		public int CompareTo ( Int24 value ) {
			return ToRawInt ().CompareTo ( value.ToRawInt () );
		}
		/// <summary>
		/// Returns a value indicating whether this instance is equal to a specified <see cref="int24" /> object.
		/// </summary>
		/// <param name = "value">An object to compare to this instance.</param>
		/// <returns>true if value has the same value as this instance; otherwise, false.</returns>
		public bool Equals ( Int24 value ) {
			return ToRawInt () == value.ToRawInt ();
		}
		/// <summary>
		/// Returns a value indicating whether this instance is equal to a specified <see cref="object" />.
		/// </summary>
		/// <param name = "obj"> An object to compare to this instance.</param>
		/// <returns> true if obj is an instance of <see cref="int24" /> and equals the value of this instance; otherwise, false.</returns>
		public override bool Equals ( object obj ) {
			if ( obj is Int24 )
			{
				Int24 value = ( Int24 ) obj;
				return Equals ( value );
			}
			return false;
		}
		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode ( ) {
			return ToRawInt ().GetHashCode ();
		}
		public TypeCode GetTypeCode ( ) {
			return TypeCode.Object;
		}
		/// <summary>
		/// Converts the numeric value of this instance to its equivalent string representation.
		/// </summary>
		/// <returns></returns>
		public override string ToString ( ) {
			return ToString ( ( IFormatProvider ) null );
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
		/// <summary>
		/// Converts the numeric value of this instance to its equivalent string representation using the specified culture-specific format information.
		/// </summary>
		/// <param name = "provider">An IFormatProvider that supplies culture-specific formatting information.</param>
		/// <returns> The string representation of the value of this instance as specified by provider.</returns>
		public string ToString ( IFormatProvider provider ) {
			return ToString ( null, provider );
		}
		/// <summary>
		/// Converts the numeric value of this instance to its equivalent string representation using the specified format and culture-specific format information.
		/// </summary>
		/// <param name = "format">A numeric format string.</param>
		/// <param name = "provider">An IFormatProvider that supplies culture-specific formatting information.</param>
		/// <returns>The string representation of the value of this instance as specified by format and provider.</returns>
		/// <exception cref = "System.FormatException">format is invalid.</exception>
		public string ToString ( string format, IFormatProvider provider ) {
			return ToRawInt ().ToString ( format, provider );
		}
		bool IConvertible.ToBoolean ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToBoolean ( provider );
		}
		char IConvertible.ToChar ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToChar ( provider );
		}
		sbyte IConvertible.ToSByte ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToSByte ( provider );
		}
		byte IConvertible.ToByte ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToByte ( provider );
		}
		short IConvertible.ToInt16 ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToInt16 ( provider );
		}
		ushort IConvertible.ToUInt16 ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToUInt16 ( provider );
		}
		int IConvertible.ToInt32 ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToInt32 ( provider );
		}
		uint IConvertible.ToUInt32 ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToUInt32 ( provider );
		}
		long IConvertible.ToInt64 ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToInt64 ( provider );
		}
		ulong IConvertible.ToUInt64 ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToUInt64 ( provider );
		}

		float IConvertible.ToSingle ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToSingle ( provider );
		}

		double IConvertible.ToDouble ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToDouble ( provider );
		}
		decimal IConvertible.ToDecimal ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToDecimal ( provider );
		}

		DateTime IConvertible.ToDateTime ( IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToDateTime ( provider );
		}
		object IConvertible.ToType ( Type conversionType, IFormatProvider provider ) {
			return ( ( IConvertible ) ( int ) this ).ToType ( conversionType, provider );
		}
		public static Int24 operator + ( Int24 value ) {
			return value;
		}
		public static Int24 operator - ( Int24 value ) {
			return ( Int24 ) ( -( int ) value );
		}
		public static Int24 operator ++ ( Int24 value ) {
			return ( Int24 ) ( ( int ) value + 1 );
		}
		public static Int24 operator -- ( Int24 value ) {
			return ( Int24 ) ( ( int ) value - 1 );
		}
		public static Int24 operator + ( Int24 value1, Int24 value2 ) {
			return ( Int24 ) ( ( int ) value1 + ( int ) value2 );
		}
		public static Int24 operator - ( Int24 value1, Int24 value2 ) {
			return ( Int24 ) ( ( int ) value1 - ( int ) value2 );
		}
		public static Int24 operator * ( Int24 value1, Int24 value2 ) {
			return ( Int24 ) ( ( int ) value1 * ( int ) value2 );
		}
		public static Int24 operator / ( Int24 value1, Int24 value2 ) {
			return ( Int24 ) ( ( int ) value1 / ( int ) value2 );
		}
		public static Int24 operator % ( Int24 value1, Int24 value2 ) {
			return ( Int24 ) ( ( int ) value1 % ( int ) value2 );
		}
		public static bool operator == ( Int24 value1, Int24 value2 ) {
			return ( int ) value1 == ( int ) value2;
		}
		public static bool operator != ( Int24 value1, Int24 value2 ) {
			return ( int ) value1 != ( int ) value2;
		}
		public static bool operator < ( Int24 value1, Int24 value2 ) {
			return ( int ) value1 < ( int ) value2;
		}
		public static bool operator > ( Int24 value1, Int24 value2 ) {
			return ( int ) value1 > ( int ) value2;
		}
		public static bool operator <= ( Int24 value1, Int24 value2 ) {
			return ( int ) value1 <= ( int ) value2;
		}

		public static bool operator >= ( Int24 value1, Int24 value2 ) {
			return ( int ) value1 >= ( int ) value2;
		}

		// Conversions from Int24 (same contents)
		public static implicit operator int ( Int24 value ) {
			return value.ToRawInt ();
		}
		public static implicit operator uint ( Int24 value ) {
			return ( uint ) ( int ) value;
		}

		public static implicit operator long ( Int24 value ) {
			return ( int ) value;
		}
		public static implicit operator ulong ( Int24 value ) {
			return ( ulong ) ( int ) value;
		}

		public static implicit operator float ( Int24 value ) {
			return ( int ) value;
		}
		public static implicit operator double ( Int24 value ) {
			return ( int ) value;
		}

		public static implicit operator decimal ( Int24 value ) {
			return ( int ) value;
		}
		// Conversions from Int24 (overly large or could result in loss of precision)

		public static explicit operator byte ( Int24 value ) {
			return ( byte ) ( int ) value;
		}

		public static explicit operator sbyte ( Int24 value ) {
			return ( sbyte ) ( int ) value;
		}

		public static explicit operator char ( Int24 value ) {
			return ( char ) ( ushort ) ( int ) value;
		}

		public static explicit operator short ( Int24 value ) {
			return ( short ) ( int ) value;
		}

		public static explicit operator ushort ( Int24 value ) {
			return ( ushort ) ( int ) value;
		}
		// Conversions to Int24 (same contents)

		public static implicit operator Int24 ( byte value ) {
			return ( Int24 ) ( int ) value;
		}

		public static implicit operator Int24 ( sbyte value ) {
			return ( Int24 ) ( int ) value;
		}

		public static implicit operator Int24 ( char value ) {
			return ( Int24 ) ( int ) value;
		}

		public static implicit operator Int24 ( short value ) {
			return ( Int24 ) ( int ) value;
		}

		public static implicit operator Int24 ( ushort value ) {
			return ( Int24 ) ( int ) value;
		}

		// Conversions to Int24 (overly large or could result in loss of precision)

		public static explicit operator Int24 ( int value ) {
			return new Int24 ( value );
		}

		public static explicit operator Int24 ( uint value ) {
			return ( Int24 ) ( int ) value;
		}

		public static explicit operator Int24 ( long value ) {
			return ( Int24 ) ( int ) value;
		}

		public static explicit operator Int24 ( ulong value ) {
			return ( Int24 ) ( int ) value;
		}

		public static explicit operator Int24 ( float value ) {
			return ( Int24 ) ( int ) value;
		}

		public static explicit operator Int24 ( double value ) {
			return ( Int24 ) ( int ) value;
		}

		public static explicit operator Int24 ( decimal value ) {
			return ( Int24 ) ( int ) value;
		}
	}
}
