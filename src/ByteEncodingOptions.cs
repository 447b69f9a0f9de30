/*
 * Flag set choosing how bytes are written as text; values combine bitwise.
 */
using System;

[Flags]
internal enum ByteEncodingOptions
{
    None = 0,
    Hexadecimal = 1,
    Base64 = 2,
    HexDashes = 4,
    HexInclude0x = 8,
}
