using System;
using System.Globalization;
using CalbeRen;

namespace CalbeRen
{
    partial struct Int24

    {
        public static Int24 Parse(string str)
        {
            return Parse(str, NumberStyles.Integer, null);
        }
        public static Int24 Parse(string str, NumberStyles style)
        {
            return Parse(str, style, null);
        }
        public static Int24 Parse(string str, IFormatProvider provider)
        {
            return Parse(str, NumberStyles.Integer, provider);
        }
        public static Int24 Parse(string str, NumberStyles style, IFormatProvider provider)
        {

            return new Int24(int.Parse(str, style, provider));
        }
        public static bool TryParse(string str, out Int24 result)
        {
            return TryParse(str, NumberStyles.Any, null, out result);
        }
        public static bool TryParse(string str, NumberStyles style, IFormatProvider provider, out Int24 result)
        {
            try
            {
                result = Parse(str, style, provider);
                return true;
            }
            catch (Exception)
            {
                result = default(Int24);
                return false;
            }
        }
    }
}
