using System;

namespace CalbeRen
{
    [Serializable()]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 3)]
    [PackedSize]
    internal partial struct Int24 : IComparable, IFormattable, IConvertible
    {
        public Int24(int v)
        {
            if (v < MinValue || v > MaxValue)
                throw new OverflowException();
            LowWord = (ushort)(v & 0xFFFF);
            HighByte = (sbyte)(v >> 16);
        }
        static Int24() // Static constructor
        {
            MaxValue = FromBits(0x7fffff);
            MinValue = FromBits(0x800000);
        }
        public int ToInt()
        {
            int val = 0;
            val |= LowWord;
            val |= (int)HighByte << 16;
            return val;
        }
        public static unsafe Int24 FromBits(uint val_uint)
        {
            return *(Int24*)&val_uint;
        }
    }
}
