using System;

namespace CalbeRen
{
    partial struct Int24 : IComparable, IFormattable, IConvertible
    {
        public int CompareTo(object value)
        {
            if (value == null)
                return CompareTo(default(Int24));
            if (value is Int24)
                return CompareTo((Int24)value);
            else
                throw new ArgumentException();
        }
        public int CompareTo(Int24 value)
        {
            return ToInt().CompareTo(value.ToInt());
        }
        public bool Equals(Int24 val)
        {
            return ToInt() == val.ToInt();
        }
        public override bool Equals(object obj)
        {
            if (obj is Int24)
            {
                Int24 val = (Int24)obj;
                return Equals(val);
            }
            return false;
        }
        public override int GetHashCode()
        {
            return ToInt().GetHashCode();
        }
        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }
        public override string ToString()
        {
            return ToString(null, null);
        }
        public string Format(string format)
        {
            return ToString(format, null);
        }
        public string ToString(IFormatProvider provider)
        {
            return ToString(null, provider);
        }
        public string ToString(string format, IFormatProvider fp)
        {
            return ToInt().ToString(format, fp);
        }
    }
}
