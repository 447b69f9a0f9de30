using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Linq.Expressions;
using static System.Convert;
namespace CalbeRen
{
    [Serializable, StructLayout(LayoutKind.Sequential, Size = 3), Marker]
    internal struct Int24 : IComparable, IComparable<Int24>, IEquatable<Int24>, IFormattable, IConvertible
    {
        private readonly UInt16 LowWord;

        private readonly SByte HighByte;

        public Int24(Int32 value)
        {
            if (value < (Int32)MinValue || value > (Int32)MaxValue)
            {
                throw new OverflowException();
            }
            LowWord = (UInt16)value;
            HighByte = (SByte)(value >> 16);
        }

        /// <summary>
		/// 24位有符号整数的最大值.
		/// <para>Maximum value of a signed 24-bit integer.</para>
		/// </summary>
		public static readonly Int24 MaxValue = FromBits(0x7FFFFFu);
        /// <summary>
        /// 24位有符号整数的最小值.
        /// <para>Minimum value of a signed 24-bit integer.</para>
        /// </summary>
        public static readonly Int24 MinValue = FromBits(0x800000u);

        public Int32 ToInt()
        {
            return LowWord | HighByte << 16;
        }

        public static unsafe Int24 FromBits(UInt32 bits) { return *(Int24*)&bits; }

        public static Int24 Parse(String s)
        {
            return Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public static Int24 Parse(String s, NumberStyles style)
        {
            return Parse(s, style, CultureInfo.InvariantCulture);
        }

        public static Int24 Parse(String s, IFormatProvider provider)
        {
            return Parse(s, NumberStyles.Integer, provider);
        }

        public static Int24 Parse(String s, NumberStyles style, IFormatProvider provider)
        {
            return new Int24(Int32.Parse(s, style, provider));
        }

        public static Boolean TryParse(String s, out Int24 result)
        {
            return TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
        }

        public static Boolean TryParse(String s, NumberStyles style, IFormatProvider provider,
            out Int24 result)
        {
            Int32 parsed;
            if (!Int32.TryParse(s, style, provider, out parsed))
            {
                result = new Int24();
                return false;
            }

            if (parsed < (Int32) MinValue || parsed > (Int32) MaxValue)
            {
                result = new Int24();
                return false;
            }

            result = Parse(s, style, provider);
            return true;
        }

        public Int32 CompareTo(Object obj)
        {
            if (obj != null)
            {
                Int24 other;
                if (obj is Int24) other = (Int24) obj; else
                {
                    throw new ArgumentException();
                }

                return CompareTo(other);
            }

            return CompareTo(new Int24());
        }

        public Int32 CompareTo(Int24 other) { return ToInt().CompareTo(other.ToInt()); }

        public Boolean Equals(Int24 other)
        {
            return ToInt() == other.ToInt();
        }

        public override Boolean Equals(Object obj)
        {
            Int24 other;
            if (obj is Int24) { other = (Int24) obj;
                return Equals(other);
            }
            
            return false;
        }
        public override Int32 GetHashCode() { return ToInt().GetHashCode(); }

        public TypeCode GetTypeCode() { return TypeCode.Object; }

        /// <summary>
		/// 返回该实例对应的十进制数值的字符串表示形式.
		/// </summary>
		/// <returns>该实例的十进制数值的字符串表示形式.</returns>
        public override String ToString()
        {
            return ToString(null, null);
        }

        public String Format(String format)
        {
            return ToString(format, null);
        }

        public String ToString(IFormatProvider provider)
        {
            return ToString(null, provider);
        }

        public String ToString(String format, IFormatProvider provider) { return ToInt().ToString(format, provider); }

        Boolean IConvertible.ToBoolean(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToBoolean(provider);
        }

        Char IConvertible.ToChar(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToChar(provider);
        }

        SByte IConvertible.ToSByte(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToSByte(provider);
        }

        Byte IConvertible.ToByte(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToByte(provider);
        }

        Int16 IConvertible.ToInt16(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToInt16(provider);
        }

        UInt16 IConvertible.ToUInt16(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToUInt16(provider);
        }

        Int32 IConvertible.ToInt32(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToInt32(provider);
        }

        UInt32 IConvertible.ToUInt32(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToUInt32(provider);
        }

        Int64 IConvertible.ToInt64(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToInt64(provider);
        }

        UInt64 IConvertible.ToUInt64(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToUInt64(provider);
        }

        Single IConvertible.ToSingle(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToSingle(provider);
        }

        Double IConvertible.ToDouble(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToDouble(provider);
        }

        Decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToDecimal(provider);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToDateTime(provider);
        }

        Object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            return ((IConvertible) (Int32) this).ToType(conversionType, provider);
        }

        public static Int24 operator +(Int24 value)
        {
            return value;
        }

        public static Int24 operator -(Int24 value)
        {
            return (Int24) (-(Int32) value);
        }

        public static Int24 operator ++(Int24 value)
        {
            return (Int24) ((Int32) value + 1);
        }

        public static Int24 operator --(Int24 value)
        {
            return (Int24) ((Int32) value - 1);
        }

        public static Int24 operator +(Int24 left, Int24 right)
        {
            return (Int24) ((Int32) left + (Int32) right);
        }

        public static Int24 operator -(Int24 left, Int24 right)
        {
            return (Int24) ((Int32) left - (Int32) right);
        }

        public static Int24 operator *(Int24 left, Int24 right)
        {
            return (Int24) ((Int32) left * (Int32) right);
        }

        public static Int24 operator /(Int24 left, Int24 right)
        {
            return (Int24) ((Int32) left / (Int32) right);
        }

        public static Int24 operator %(Int24 left, Int24 right)
        {
            return (Int24) ((Int32) left % (Int32) right);
        }

        public static Boolean operator ==(Int24 left, Int24 right)
        {
            return (Int32) left == (Int32) right;
        }

        public static Boolean operator !=(Int24 left, Int24 right)
        {
            return !((Int32) left == (Int32) right);
        }

        public static Boolean operator <(Int24 left, Int24 right)
        {
            return (Int32) left < (Int32) right;
        }

        public static Boolean operator >(Int24 left, Int24 right)
        {
            return (Int32) left > (Int32) right;
        }

        public static Boolean operator <=(Int24 left, Int24 right)
        {
            return (Int32) left <= (Int32) right;
        }

        public static Boolean operator >=(Int24 left, Int24 right)
        {
            return (Int32) left >= (Int32) right;
        }

        public static implicit operator Int24(Byte value)
        {
            return (Int24) (Int32) value;
        }

        public static implicit operator Int24(SByte value)
        {
            return (Int24) (Int32) value;
        }

        public static implicit operator Int24(Char value)
        {
            return (Int24) (Int32) value;
        }

        public static implicit operator Int24(Int16 value)
        {
            return (Int24) (Int32) value;
        }

        public static implicit operator Int24(UInt16 value)
        {
            return (Int24) (Int32) value;
        }

        public static explicit operator Int24(Int32 value)
        {
            return new Int24(value);
        }

        public static explicit operator Int24(UInt32 value)
        {
            return (Int24) (Int32) value;
        }

        public static explicit operator Int24(Int64 value)
        {
            return (Int24) (Int32) value;
        }

        public static explicit operator Int24(UInt64 value)
        {
            return (Int24) (Int32) value;
        }

        public static explicit operator Int24(Single value)
        {
            return (Int24) (Int32) value;
        }

        public static explicit operator Int24(Double value)
        {
            return (Int24) (Int32) value;
        }

        public static explicit operator Int24(Decimal value)
        {
            return (Int24) (Int32) value;
        }

        public static explicit operator Byte(Int24 value)
        {
            return (Byte) (Int32) value;
        }

        public static explicit operator SByte(Int24 value)
        {
            return (SByte) (Int32) value;
        }

        public static explicit operator Char(Int24 value)
        {
            return (Char) (UInt16) (Int32) value;
        }

        public static explicit operator Int16(Int24 value)
        {
            return (Int16) (Int32) value;
        }

        public static explicit operator UInt16(Int24 value)
        {
            return (UInt16) (Int32) value;
        }

        public static implicit operator Int32(Int24 value) { return value.ToInt(); }

        public static implicit operator UInt32(Int24 value)
        {
            return (UInt32) (Int32) value;
        }

        public static implicit operator Int64(Int24 value)
        {
            return (Int32) value;
        }

        public static implicit operator UInt64(Int24 value)
        {
            Int64 wide = (Int32) value;
            return (UInt64) wide;
        }

        public static implicit operator Single(Int24 value)
        {
            return (Int32) value;
        }

        public static implicit operator Double(Int24 value)
        {
            return (Int32) value;
        }

        public static implicit operator Decimal(Int24 value)
        {
            return (Decimal) (Int32) value;
        }
    }
}
