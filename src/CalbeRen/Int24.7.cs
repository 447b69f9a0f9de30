using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace CalbeRen
{
    /// <summary>
    /// Represents an integer using 3 bytes / 24 bits.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Size = 3)]
    internal readonly struct Int24 : IComparable, IFormattable, IConvertible
    {
        static Int24()
        {
            MaxValue = FromUInt(8388607U);
            MinValue = FromUInt(8388608U);
        }
        ///<inheritdoc cref="int.ToString()"/>
        public override string ToString()
        {
            return ToString(null, null);
        }
        /// <inheritdoc cref="int.ToString(string)"/>
        public string ToString(string format)
        {
            return ToString(format, null);
        }
        /// <inheritdoc cref="int.ToString(IFormatProvider)"/>
        public string ToString(IFormatProvider provider)
        {
            return ToString(null, provider);
        }
        /// <inheritdoc cref="int.ToString(string, IFormatProvider)"/>
        public string ToString(string format, IFormatProvider provider)
        {
            return ToInt32().ToString(format, provider);
        }
        /// <inheritdoc cref="int.MaxValue"/>
        public static Int24 MaxValue { get; }
        /// <inheritdoc cref="int.MinValue"/>
        public static Int24 MinValue { get; }
        /// <inheritdoc cref="int.CompareTo(int)"/>
        public int CompareTo(Int24 value)
        {
            return ToInt32().CompareTo(value.ToInt32());
        }
        /// <inheritdoc cref="int.CompareTo(object)"/>
        public int CompareTo(object value)
        {
            return (value == null) ? CompareTo(default(Int24)) : (value is Int24) ? CompareTo((Int24)value) : throw new ArgumentException();
        }
        /// <inheritdoc cref="int.Equals(int)"/>
        public bool Equals(Int24 obj)
        {
            return ToInt32() == obj.ToInt32();
        }
        /// <inheritdoc cref="int.Equals(object)"/>
        public override bool Equals(object obj)
        {
            return (obj is Int24 value) ? Equals(value) : false;
        }
        /// <inheritdoc cref="int.GetHashCode"/>
        public override int GetHashCode()
        {
            return ToInt32().GetHashCode();
        }
        /// <inheritdoc cref="int.GetTypeCode"/>
        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }
        /// <inheritdoc cref="int.Parse(string)"/>
        public static Int24 Parse(string s)
        {
            return Parse(s, NumberStyles.Integer, null);
        }
        /// <inheritdoc cref="int.Parse(string, NumberStyles)"/>
        public static Int24 Parse(string s, NumberStyles style)
        {
            return Parse(s, style, null);
        }
        /// <inheritdoc cref="int.Parse(string, IFormatProvider)"/>
        public static Int24 Parse(string s, IFormatProvider provider)
        {
            return Parse(s, NumberStyles.Integer, provider);
        }
        /// <inheritdoc cref="int.Parse(string, NumberStyles, IFormatProvider)"/>
        public static Int24 Parse(string s, NumberStyles style, IFormatProvider provider)
        {
            return new Int24(int.Parse(s, style, provider));
        }
        /// <inheritdoc cref="int.TryParse(string, out int)"/>
        public static bool TryParse(string s, out Int24 result)
        {
            return TryParse(s, NumberStyles.Any, null, out result);
        }
        /// <inheritdoc cref="int.TryParse(string, NumberStyles, IFormatProvider, out int)"/>
        public static bool TryParse(string s, NumberStyles style, IFormatProvider provider, out Int24 result)
        {
            try
            {
                result = Parse(s, style, provider);
                return true;
            }
            catch (Exception)
            {
                result = default;
                return false;
            }
        }
        bool IConvertible.ToBoolean(IFormatProvider provider) //Interace Member
        {
            return ((IConvertible)(int)this).ToBoolean(provider);
        }
        char IConvertible.ToChar(IFormatProvider provider) //Interface Member
        {
            return ((IConvertible)(int)this).ToChar(provider);
        }
        sbyte IConvertible.ToSByte(IFormatProvider provider)   //Interface Member
        {
            return ((IConvertible)(int)this).ToSByte(provider);
        }
        byte IConvertible.ToByte(IFormatProvider provider)  //Interface Member
        {
            return ((IConvertible)(int)this).ToByte(provider);
        }
        short IConvertible.ToInt16(IFormatProvider provider)  //Interface Member
        {
            return ((IConvertible)(int)this).ToInt16(provider);
        }
        ushort IConvertible.ToUInt16(IFormatProvider provider)  //Interface Member
        {
            return ((IConvertible)(int)this).ToUInt16(provider);
        }
        int IConvertible.ToInt32(IFormatProvider provider)  //Interface Member
        {
            return ((IConvertible)(int)this).ToInt32(provider);
        }
        uint IConvertible.ToUInt32(IFormatProvider provider)  //Interface Member
        {
            return ((IConvertible)(int)this).ToUInt32(provider);
        }
        long IConvertible.ToInt64(IFormatProvider provider)  //Interface Member
        {
            return ((IConvertible)(int)this).ToInt64(provider);
        }
        ulong IConvertible.ToUInt64(IFormatProvider provider)  //Interface Member
        {
            return ((IConvertible)(int)this).ToUInt64(provider);
        }
        float IConvertible.ToSingle(IFormatProvider provider)  //Interface Member
        {
            return ((IConvertible)(int)this).ToSingle(provider);
        }
        double IConvertible.ToDouble(IFormatProvider provider)  //Interface Member
        {
            return ((IConvertible)(int)this).ToDouble(provider);
        }
        decimal IConvertible.ToDecimal(IFormatProvider provider)  //Interface Member
        {
            return ((IConvertible)(int)this).ToDecimal(provider);
        }
        DateTime IConvertible.ToDateTime(IFormatProvider provider)  //Interface Member
        {
            return ((IConvertible)(int)this).ToDateTime(provider);
        }
        object IConvertible.ToType(Type type, IFormatProvider provider)  //Interface Member
        {
            return ((IConvertible)(int)this).ToType(type, provider);
        }

        ///<inheritdoc cref="int.operator +(int)"/>
        public static Int24 operator +(Int24 argument1) => argument1;
        ///<inheritdoc cref="int.operator -(int)"/>
        public static Int24 operator -(Int24 argument1) => (Int24)(-(int)argument1);
        ///<inheritdoc cref="int.operator ++(int)"/>
        public static Int24 operator ++(Int24 argument1) => (Int24)((int)argument1 + 1);
        ///<inheritdoc cref="int.operator --(int)"/>
        public static Int24 operator --(Int24 argument1) => (Int24)((int)argument1 - 1);
        ///<inheritdoc cref="int.operator +(int, int)"/>
        public static Int24 operator +(Int24 argument1, Int24 argument2) => (Int24)((int)argument1 + (int)argument2);
        ///<inheritdoc cref="int.operator -(int, int)"/>
        public static Int24 operator -(Int24 argument1, Int24 argument2) => (Int24)((int)argument1 - (int)argument2);
        ///<inheritdoc cref="int.operator *(int, int)"/>
        public static Int24 operator *(Int24 argument1, Int24 argument2) => (Int24)((int)argument1 * (int)argument2);
        ///<inheritdoc cref="int.operator /(int, int)"/>
        public static Int24 operator /(Int24 argument1, Int24 argument2) => (Int24)((int)argument1 / (int)argument2);
        ///<inheritdoc cref="int.operator %(int, int)"/>
        public static Int24 operator %(Int24 argument1, Int24 argument2) => (Int24)((int)argument1 % (int)argument2);
        ///<inheritdoc cref="int.operator ==(int, int)"/>
        public static bool operator ==(Int24 argument1, Int24 argument2) => (int)argument1 == (int)argument2;
        ///<inheritdoc cref="int.operator !=(int, int)"/>
        public static bool operator !=(Int24 argument1, Int24 argument2) => !((int)argument1 == (int)argument2);
        ///<inheritdoc cref="int.operator &lt;(int, int)"/>
        public static bool operator <(Int24 argument1, Int24 argument2) => (int)argument1 < (int)argument2;
        ///<inheritdoc cref="int.operator &gt;(int, int)"/>
        public static bool operator >(Int24 argument1, Int24 argument2) => (int)argument1 > (int)argument2;
        ///<inheritdoc cref="int.operator &lt;=(int, int)"/>
        public static bool operator <=(Int24 argument1, Int24 argument2) => (int)argument1 <= (int)argument2;
        ///<inheritdoc cref="int.operator &gt;=(int, int)"/>
        public static bool operator >=(Int24 argument1, Int24 argument2) => (int)argument1 >= (int)argument2;
        ///<inheritdoc cref="byte.explicit operator byte(byte)"/>
        public static implicit operator Int24(byte argument1) => (Int24)(int)argument1;
        ///<inheritdoc cref="int.explicit operator char(int)"/>
        public static implicit operator Int24(sbyte argument1) => (Int24)(int)argument1;
        ///<inheritdoc cref="int.explicit operator char(int)"/>
        public static implicit operator Int24(char argument1) => (Int24)(int)argument1;
        ///<inheritdoc cref="int.explicit operator char(int)"/>
        public static implicit operator Int24(short argument1) => (Int24)(int)argument1;
        ///<inheritdoc cref="int.explicit operator char(int)"/>
        public static implicit operator Int24(ushort argument1) => (Int24)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static explicit operator Int24(int argument1) => new Int24(argument1);
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static explicit operator Int24(uint argument1) => (Int24)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static explicit operator Int24(long argument1) => (Int24)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static explicit operator Int24(ulong argument1) => (Int24)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static explicit operator Int24(float argument1) => (Int24)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static explicit operator Int24(double argument1) => (Int24)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static explicit operator Int24(decimal argument1) => (Int24)(int)argument1;
        ///<inheritdoc cref="char.explicit operator char(char)"/>
        public static explicit operator byte(Int24 argument1) => (byte)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static explicit operator sbyte(Int24 argument1) => (sbyte)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static explicit operator char(Int24 argument1) => (char)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static explicit operator short(Int24 argument1) => (short)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static explicit operator ushort(Int24 argument1) => (ushort)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static implicit operator int(Int24 argument1) => argument1.ToInt32();
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static implicit operator uint(Int24 argument1) => (uint)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static implicit operator long(Int24 argument1) => (int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static implicit operator ulong(Int24 argument1) => (ulong)(int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static implicit operator float(Int24 argument1) => (int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static implicit operator double(Int24 argument1) => (int)argument1;
        ///<inheritdoc cref="int.implicit operator int(int)"/>
        public static implicit operator decimal(Int24 argument1) => (int)argument1;
        ///<inheritdoc cref="int.explicit operator int(int)"/>
        public int ToInt32() => (int)LowWord | HighByte << 16;
        readonly ushort LowWord;
        readonly sbyte HighByte;
        public Int24(int value)
        {
            if ((value < MinValue) || (value > MaxValue))
                throw new OverflowException();
            LowWord = (ushort)value;
            HighByte = (sbyte)(value >> 16);
        }
        public static Int24 FromUInt(uint value)
        {
            unsafe
            {
                return *(Int24*)&value;
            }
        }
    }
}
