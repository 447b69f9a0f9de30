using System;
using System.Runtime.InteropServices;
using System.Globalization;

namespace CalbeRen {
    /// <summary>
    /// 表示一个24位的有符号整数。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 3)]
    [Serializable]
    internal readonly partial struct Int24 : IComparable, IFormattable, IConvertible {
        public Int24(int a) {
            if (a < (int)MinValue || a > (int)Int24.MaxValue)
                throw new OverflowException();//超限;
            this.LowWord = (ushort)a;
            this.HighByte = (sbyte)(a >> 0x10);
        }

        private readonly ushort LowWord;
        /// <summary>
        /// -128~127 * ( 2 ^ 16 )
        /// </summary>
        private readonly sbyte HighByte;

        public int ToInt() {
            int value = 0;
            value |= LowWord;
            value |= HighByte << 16;
            return value;
        }
        public static Int24 FromBits(uint a) {
            unsafe {
                return *(Int24*)&a;
            }
        }
        /// <summary>
        /// 将指定的字符串转换为相应的 24 位有符号整数。
        /// </summary>
        public static Int24 Parse(string a) {
            return Int24.Parse(a, NumberStyles.Integer, null);
        }
        /// <summary>
        /// 将数字的指定字符串表示形式转换为相应的 24 位有符号整数等效项。
        /// </summary>
        public static Int24 Parse(string a, NumberStyles c) {
            return Int24.Parse(a, c, null);
        }
        /// <summary>
        /// 将数字的指定字符串表示形式转换为相应的 24 位有符号整数等效项。
        /// </summary>
        public static Int24 Parse(string a, IFormatProvider c) {
            return Int24.Parse(a, NumberStyles.Integer, c);
        }
        /// <summary>
        /// 将数字的指定字符串表示形式转换为相应的 24 位有符号整数等效项。
        /// </summary>
        public static Int24 Parse(string a, NumberStyles c, IFormatProvider b) {
            return new Int24(int.Parse(a, c, b));
        }
        public static bool TryParse(string a, out Int24 c) {
            return Int24.TryParse(a, NumberStyles.Any, null, out c);
        }
        /// <summary>
        /// 尝试将数字的字符串表示形式转换为相应的 24 位有符号整数等效项。
        /// </summary>
        public static bool TryParse(string a, NumberStyles c, IFormatProvider b, out Int24 m) {
            bool result;
            try {
                m = Int24.Parse(a, c, b);
                result = true;
            } catch (Exception) {
                m = default(Int24);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 将此实例与指定的 24 位有符号补码整数进行比较并返回二者相对值的整数。
        /// </summary>
        public int CompareTo(object a) {
            if (a == null) {
                return this.CompareTo(default(Int24));
            }
            if (!(a is Int24)) {
                throw new ArgumentException();
            }
            Int24 b = (Int24)a;
            return this.CompareTo(b);
        }
        public int CompareTo(Int24 a) {
            return this.ToInt().CompareTo(a.ToInt());
        }
        /// <summary>
        /// 返回一个值，该值指示此实例是否等于指定的 24 位有符号整数。
        /// </summary>
        public bool Equals(Int24 a) {
            return this.ToInt() == a.ToInt();
        }
        /// <summary>
        /// 返回一个值，该值指示此实例是否等于指定的 Object。
        /// </summary>
        public override bool Equals(object a) {
            return a is Int24 && this.Equals((Int24)a);
        }
        /// <summary>
        /// 返回此实例的哈希代码。
        /// </summary>
        public override int GetHashCode() {
            return this.ToInt().GetHashCode();
        }
        public TypeCode GetTypeCode() {
            return TypeCode.Object;
        }
        /// <summary>
        /// 将此实例的数值转换为其等效字符串表示形式。
        /// </summary>
        public override string ToString() {
            return this.ToString(null, null);
        }
        /// <summary>
        /// 使用指定的格式将此实例的数值转换为等效的字符串表示形式。
        /// </summary>
        public string Format(string format) {
            return this.ToString(format, null);
        }
        /// <summary>
        /// 使用指定的区域性格式设置信息将此实例的数值转换为相等的字符串表示形式。
        /// </summary>
        public string ToString(IFormatProvider a) {
            return this.ToString(null, a);
        }
        /// <summary>
        /// 使用指定的格式和区域性特定的格式设置信息将此实例的数值转换为等效的字符串表示形式。
        /// </summary>
        public string ToString(string format, IFormatProvider a) {
            return this.ToInt().ToString(format, a);
        }
        bool IConvertible.ToBoolean(IFormatProvider a) {
            return ((IConvertible)(int)this).ToBoolean(a);
        }
        char IConvertible.ToChar(IFormatProvider a) {
            return ((IConvertible)(int)this).ToChar(a);
        }
        sbyte IConvertible.ToSByte(IFormatProvider b) {
            return ((IConvertible)(int)this).ToSByte(b);
        }
        byte IConvertible.ToByte(IFormatProvider b) {
            return ((IConvertible)(int)this).ToByte(b);
        }
        short IConvertible.ToInt16(IFormatProvider b) {
            return ((IConvertible)(int)this).ToInt16(b);
        }
        ushort IConvertible.ToUInt16(IFormatProvider b) {
            return ((IConvertible)(int)this).ToUInt16(b);
        }
        int IConvertible.ToInt32(IFormatProvider b) {
            return ((IConvertible)(int)this).ToInt32(b);
        }
        uint IConvertible.ToUInt32(IFormatProvider b) {
            return ((IConvertible)(int)this).ToUInt32(b);
        }
        long IConvertible.ToInt64(IFormatProvider b) {
            return ((IConvertible)(int)this).ToInt64(b);
        }
        ulong IConvertible.ToUInt64(IFormatProvider b) {
            return ((IConvertible)(int)this).ToUInt64(b);
        }
        float IConvertible.ToSingle(IFormatProvider b) {
            return ((IConvertible)(int)this).ToSingle(b);
        }
        double IConvertible.ToDouble(IFormatProvider b) {
            return ((IConvertible)(int)this).ToDouble(b);
        }
        decimal IConvertible.ToDecimal(IFormatProvider b) {
            return ((IConvertible)(int)this).ToDecimal(b);
        }
        DateTime IConvertible.ToDateTime(IFormatProvider b) {
            return ((IConvertible)(int)this).ToDateTime(b);
        }
        object IConvertible.ToType(Type v, IFormatProvider b) {
            return ((IConvertible)(int)this).ToType(v, b);
        }
        public static Int24 operator +(Int24 src) {
            return src;
        }
        public static Int24 operator -(Int24 src) {
            return (Int24)(-(int)src);
        }
        public static Int24 operator ++(Int24 src) {
            return (Int24)((int)src + 1);
        }
        public static Int24 operator --(Int24 src) {
            return (Int24)((int)src - 1);
        }
        public static Int24 operator +(Int24 a, Int24 b) {
            return (Int24)((int)a + (int)b);
        }
        public static Int24 operator -(Int24 a, Int24 b) {
            return (Int24)((int)a - (int)b);
        }
        public static Int24 operator *(Int24 a, Int24 b) {
            return (Int24)((int)a * (int)b);
        }
        public static Int24 operator /(Int24 a, Int24 b) {
            return (Int24)((int)a / (int)b);
        }
        public static Int24 operator %(Int24 a, Int24 b) {
            return (Int24)((int)a % (int)b);
        }
        public static bool operator ==(Int24 a, Int24 b) {
            return (int)a == (int)b;
        }
        public static bool operator !=(Int24 a, Int24 b) {
            return (int)a != (int)b;
        }
        public static bool operator <(Int24 a, Int24 b) {
            return (int)a < (int)b;
        }
        public static bool operator >(Int24 a, Int24 b) {
            return (int)a > (int)b;
        }
        public static bool operator <=(Int24 a, Int24 b) {
            return (int)a <= (int)b;
        }
        public static bool operator >=(Int24 a, Int24 b) {
            return (int)a >= (int)b;
        }
        public static implicit operator Int24(byte a) {
            return (Int24)(int)a;
        }
        public static implicit operator Int24(sbyte a) {
            return (Int24)(int)a;
        }
        public static implicit operator Int24(char a) {
            return (Int24)(int)a;
        }
        public static implicit operator Int24(short a) {
            return (Int24)(int)a;
        }
        public static implicit operator Int24(ushort a) {
            return (Int24)(int)a;
        }
        public static explicit operator Int24(int a) {
            return new Int24(a);
        }
        public static explicit operator Int24(uint a) {
            return (Int24)(int)a;
        }
        public static explicit operator Int24(long a) {
            return (Int24)(int)a;
        }
        public static explicit operator Int24(ulong a) {
            return (Int24)(int)a;
        }
        public static explicit operator Int24(float a) {
            return (Int24)(int)a;
        }
        public static explicit operator Int24(double a) {
            return (Int24)(int)a;
        }
        public static explicit operator Int24(decimal a) {
            return (Int24)(int)a;
        }
        public static explicit operator byte(Int24 a) {
            return (byte)(int)a;
        }
        public static explicit operator sbyte(Int24 a) {
            return (sbyte)(int)a;
        }
        public static explicit operator char(Int24 a) {
            return (char)(ushort)(int)a;
        }
        public static explicit operator short(Int24 a) {
            return (short)(int)a;
        }
        public static explicit operator ushort(Int24 a) {
            return (ushort)(int)a;
        }
        public static implicit operator int(Int24 a) {
            return a.ToInt();
        }
        public static implicit operator uint(Int24 a) {
            return (uint)(int)a;
        }
        public static implicit operator long(Int24 a) {
            return (long)((int)a);
        }
        public static implicit operator ulong(Int24 a) {
            return (ulong)((long)((int)a));
        }
        public static implicit operator float(Int24 a) {
            return (float)((int)a);
        }
        public static implicit operator double(Int24 a) {
            return (double)((int)a);
        }
        public static implicit operator decimal(Int24 a) {
            return (decimal)((int)a);
        }


        static Int24() {
            MaxValue = Int24.FromBits(8388607u); // 2^23-1
            //MaxValue:2^23-1
            MinValue = Int24.FromBits(8388608u);//2^23
            //MinValue:-2^23
        }
    }
}
