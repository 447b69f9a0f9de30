using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace CalbeRen
{
    /// <summary>
    /// Represents an integer using 3 bytes / 24 bits.
    /// </summary>
    internal readonly partial struct Int24 : IComparable, IFormattable, IConvertible
    {
        /// <inheritdoc cref="int.ToString(string)"/>
        public string ToString(string format)
        {
            return ToString(format, null);
        }
        /// <inheritdoc cref="int.MaxValue"/>
        public static Int24 MaxValue { get; }
        /// <inheritdoc cref="int.MinValue"/>
        public static Int24 MinValue { get; }
        ///<inheritdoc cref="int.explicit operator int(int)"/>
        public int ToInt32() => (int)LowWord | HighByte << 16;
    }
}
