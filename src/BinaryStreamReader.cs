using System;
using System.IO;
using System.Text;

/// <summary>
/// Reads a message received from an instrument, little-endian. Bytes are appended with Write2;
/// reading starts after the headerSize bytes of the message's length prefix, and Seek counts from
/// the start of that prefix.
/// </summary>
public sealed class BinaryStreamReader
{
	private byte[] buffer = new byte[64];
	private int length;
	private int position;

	public BinaryStreamReader(int headerSize)
	{
		position = headerSize;
	}

	/// <summary>
	/// Appends the bytes of data from its offset-th on.
	/// </summary>
	public void Write2(ArraySegment<byte> data, int offset)
	{
		int count = data.Count - offset;
		if (length + count > buffer.Length)
			Array.Resize(ref buffer, Math.Max(buffer.Length * 2, length + count));
		Buffer.BlockCopy(data.Array, data.Offset + offset, buffer, length, count);
		length += count;
	}

	public int BytesRemaining() => length - position;

	public void Seek(long offset)
	{
		position = (int)offset;
	}

	/// <summary>
	/// Moves past count bytes and returns where they start; reading past the end throws.
	/// </summary>
	private int Take(int count)
	{
		if (position + count > length)
			throw new EndOfStreamException();
		position += count;
		return position - count;
	}

	public byte ReadByte2() => buffer[Take(1)];
	public bool ReadBool() => buffer[Take(1)] != 0;
	public short ReadInt16() => BitConverter.ToInt16(buffer, Take(2));
	public ushort ReadUInt16() => BitConverter.ToUInt16(buffer, Take(2));
	public int ReadInt32() => BitConverter.ToInt32(buffer, Take(4));
	public uint ReadUInt32() => BitConverter.ToUInt32(buffer, Take(4));
	public long ReadInt64() => BitConverter.ToInt64(buffer, Take(8));
	public float ReadSingle() => BitConverter.ToSingle(buffer, Take(4));

	/// <summary>
	/// A text of count bytes, one character each, ending at the first zero byte.
	/// </summary>
	public string ReadFixedString(int count)
	{
		int start = Take(count);
		int end = Array.IndexOf(buffer, (byte)0, start, count);
		return Encoding.GetEncoding(28591).GetString(buffer, start, (end < 0 ? start + count : end) - start);
	}

	/// <summary>
	/// A text written by BinaryPacketWriter.WriteString: u16 length, then one byte per character.
	/// </summary>
	public string ReadPrefixedString()
	{
		int count = ReadUInt16();
		return Encoding.GetEncoding(28591).GetString(buffer, Take(count), count);
	}

	public Guid ReadGuid()
	{
		byte[] bytes = new byte[16];
		Buffer.BlockCopy(buffer, Take(16), bytes, 0, 16);
		return new Guid(bytes);
	}
}
