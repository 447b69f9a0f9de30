using System;

namespace CalbeRen
{
    partial struct Int24 : IConvertible
    {
        #region explicit convertion
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToBoolean(provider);
        }
        char IConvertible.ToChar(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToChar(provider);
        }
        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToSByte(provider);
        }
        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToByte(provider);
        }
        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToInt16(provider);
        }
        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToUInt16(provider);
        }
        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToInt32(provider);
        }
        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToUInt32(provider);
        }
        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToInt64(provider);
        }
        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToUInt64(provider);
        }
        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToSingle(provider);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToDouble(provider);
        }
        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToDecimal(provider);
        }
        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToDateTime(provider);
        }
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            return ((IConvertible)(int)this).ToType(conversionType, provider);
        }
        #endregion
        #region Logic

        public static Int24 operator +(Int24 a) => a;
        public static Int24 operator -(Int24 a) => (Int24)(-(int)a);
        public static Int24 operator ++(Int24 a) => (Int24)((int)a + 1);
        public static Int24 operator --(Int24 a) => (Int24)((int)a - 1);
        public static Int24 operator +(Int24 left, Int24 right) => (Int24)((int)left + (int)right);
        public static Int24 operator -(Int24 left, Int24 right) => (Int24)((int)left - (int)right);
        public static Int24 operator *(Int24 left, Int24 right) => (Int24)((int)left * (int)right);
        public static Int24 operator /(Int24 left, Int24 right) => (Int24)((int)left / (int)right);
        public static Int24 operator %(Int24 left, Int24 right) => (Int24)((int)left % (int)right);
        public static bool operator ==(Int24 left, Int24 right) => (int)left == (int)right;
        public static bool operator !=(Int24 left, Int24 right) => !((int)left == (int)right);
        public static bool operator <(Int24 left, Int24 right) => (int)left < (int)right;
        public static bool operator >(Int24 left, Int24 right) => (int)left > (int)right;
        public static bool operator <=(Int24 left, Int24 right) => (int)left <= (int)right;
        public static bool operator >=(Int24 left, Int24 right) => (int)left >= (int)right;

        public static implicit operator Int24(byte val) => (Int24)(int)val;
        public static implicit operator Int24(sbyte val) => (Int24)(int)val;
        public static implicit operator Int24(char val) => (Int24)(int)val;
        public static implicit operator Int24(short val) => (Int24)(int)val;
        public static implicit operator Int24(ushort val) => (Int24)(int)val;
        public static explicit operator Int24(int val) => new Int24(val);
        public static explicit operator Int24(uint val) => (Int24)(int)val;
        public static explicit operator Int24(long val) => (Int24)(int)val;
        public static explicit operator Int24(ulong val) => (Int24)(int)val;
        public static explicit operator Int24(float val) => (Int24)(int)val;
        public static explicit operator Int24(double val) => (Int24)(int)val;
        public static explicit operator Int24(decimal val) => (Int24)(int)val;
        public static explicit operator byte(Int24 val) => (byte)(int)val;
        public static explicit operator sbyte(Int24 val) => (sbyte)(int)val;
        public static explicit operator char(Int24 val) => (char)(ushort)(int)val;
        public static explicit operator short(Int24 val) => (short)(int)val;
        public static explicit operator ushort(Int24 val) => (ushort)(int)val;
        public static implicit operator int(Int24 val) => val.ToInt();
        public static implicit operator uint(Int24 val) => (uint)(int)val;
        public static implicit operator long(Int24 val) => (int)val;
        public static implicit operator ulong(Int24 val) => (ulong)(int)val;
        public static implicit operator float(Int24 val) => (int)val;
        public static implicit operator double(Int24 val) => (int)val;
        public static implicit operator decimal(Int24 val) => (int)val;

        #endregion
    }
}
