/*
 * Encodes an int as one signed byte when it lies in -127..127. Any other value, such as 200, is
 * written as the -128 marker byte followed by a four-byte int, and ReadCompactInt reverses this.
 */
using System;
using System.IO;

#nullable enable

internal static class BinaryIntExtensions
{
	public static int ReadCompactInt(this BinaryReader reader)
	{
		sbyte value = reader.ReadSByte();
		if (value == -128)
		{
			return reader.ReadInt32();
		}

		return value;
	}

	public static void WriteCompactInt(this BinaryWriter writer, int value)
	{
		if (value is > -128 and <= 127)
		{
			writer.Write((byte)value);
			return;
		}

		writer.Write(SByte.MinValue);
		writer.Write(value);
	}
}
