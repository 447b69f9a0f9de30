/*
 * Builds a binary packet in a pooled memory stream. Integers, times and floats are written low
 * byte first, assembled in a 16-byte scratch buffer rented from ArrayPool. The constructors
 * reserve a zeroed 2- or 4-byte length slot at offset 0 and may follow it with a command code.
 * Callers then append fields with the Write methods and patch earlier bytes with the *At variants,
 * which seek, write and restore Position. GetSegment finally fills the length slot and copies the
 * bytes out. Dispose releases the stream and scratch buffer, after which the Write methods throw
 * ObjectDisposedException.
 */
using System;
using System.Buffers;
using System.IO;

public sealed class BinaryPacketWriter : IDisposable {
	/// <summary>
	/// Picks a 2-byte (true) or 4-byte (false) length slot; it is read only inside the
	/// hasLengthPrefix branches, so it has no effect without a prefix.
	/// </summary>
	private readonly bool shortLengthPrefix;
	private readonly bool hasLengthPrefix;
	/// <summary>
	/// Scratch space where multi-byte values are assembled before one Stream.Write. ArrayPool may
	/// return more than 16 bytes, but no method uses more than 16. Every write shares this array,
	/// so one instance must not be written from two threads at once.
	/// </summary>
	private readonly byte[] buffer;
	private readonly MemoryStream stream;
	private bool isLittleEndian;
	private bool isDisposed;

	/// <summary>
	/// The zeroed slot is written before anything else so it sits at offset 0, where GetSegment
	/// later overwrites it; with no prefix the stream starts empty.
	/// </summary>
	public BinaryPacketWriter(bool hasLengthPrefix = true, bool isLittleEndian = true, bool shortLengthPrefix = false) {
		this.buffer = ArrayPool<byte>.Shared.Rent(16);
		this.stream = EventBus.StreamManager.GetStream();
		this.shortLengthPrefix = shortLengthPrefix;
		this.hasLengthPrefix = hasLengthPrefix;
		this.SetIsLittleEndian(isLittleEndian);
		if (this.hasLengthPrefix) {
			if (this.shortLengthPrefix) {
				this.WriteInt16((short) 0);
				return;
			}
			this.WriteInt32(0);
		}
	}

	/// <summary>
	/// The command follows the length slot. With the defaults and command 0x0102 the stream holds
	/// 00 00 00 00 02 01; with commandAsByte only the low byte 02 follows the slot.
	/// </summary>
	public BinaryPacketWriter(short command, bool commandAsByte = false, bool hasLengthPrefix = true, bool isLittleEndian = true, bool shortLengthPrefix = false) {
		this.buffer = ArrayPool<byte>.Shared.Rent(16);
		this.stream = EventBus.StreamManager.GetStream();
		this.shortLengthPrefix = shortLengthPrefix;
		this.hasLengthPrefix = hasLengthPrefix;
		this.SetIsLittleEndian(isLittleEndian);
		if (this.hasLengthPrefix) {
			if (this.shortLengthPrefix) {
				this.WriteInt16((short) 0);
			} else {
				this.WriteInt32(0);
			}
		}
		if (commandAsByte) {
			this.WriteLongAsByte((long) command);
			return;
		}
		this.WriteInt16(command);
	}

	/// <summary>
	/// Same layout as the short overload; Convert.ToByte or Convert.ToInt16 throws
	/// OverflowException when the enum's numeric value does not fit the chosen width.
	/// </summary>
	public BinaryPacketWriter(Enum command, bool commandAsByte = false, bool hasLengthPrefix = true, bool isLittleEndian = true, bool shortLengthPrefix = false) {
		this.buffer = ArrayPool<byte>.Shared.Rent(16);
		this.stream = EventBus.StreamManager.GetStream();
		this.shortLengthPrefix = shortLengthPrefix;
		this.hasLengthPrefix = hasLengthPrefix;
		this.SetIsLittleEndian(isLittleEndian);
		if (this.hasLengthPrefix) {
			if (this.shortLengthPrefix) {
				this.WriteInt16((short) 0);
			} else {
				this.WriteInt32(0);
			}
		}
		if (commandAsByte) {
			this.WriteEnumAsByte(command);
			return;
		}
		this.WriteEnumAsInt16(command);
	}

	public long GetLength() => this.stream.Length;

	public long GetPosition() => this.stream.Position;

	public bool GetIsLittleEndian() => this.isLittleEndian;

	private void SetIsLittleEndian(bool value) {
		this.isLittleEndian = value;
	}

	public bool IsDisposed() => this.isDisposed;

	private void SetIsDisposed(bool value) {
		this.isDisposed = value;
	}

	public byte WriteByte(byte value) {
		this.ThrowIfDisposed();
		this.stream.WriteByte(value);
		return value;
	}

	/// <summary>
	/// Keeps only the low 8 bits, so 300 is written as 0x2C, but the untruncated argument is
	/// returned.
	/// </summary>
	public long WriteLongAsByte(long value) {
		this.ThrowIfDisposed();
		this.stream.WriteByte((byte) value);
		return value;
	}

	public void WriteEnumAsByte(Enum value) {
		this.ThrowIfDisposed();
		this.stream.WriteByte(Convert.ToByte(value));
	}

	/// <summary>
	/// Two's-complement byte, so -1 is written as 0xFF.
	/// </summary>
	public sbyte WriteSByte(sbyte value) {
		this.ThrowIfDisposed();
		this.stream.WriteByte((byte) value);
		return value;
	}

	public long WriteLongAsSByte(long value) {
		this.ThrowIfDisposed();
		this.stream.WriteByte((byte) value);
		return value;
	}

	public bool WriteBool(bool value) {
		this.ThrowIfDisposed();
		this.stream.WriteByte((byte) (value ? 1 : 0));
		return value;
	}

	/// <summary>
	/// Two's-complement, low byte first: -2 (0xFFFE) is written FE FF.
	/// </summary>
	public short WriteInt16(short value) {
		this.ThrowIfDisposed();
		this.buffer[0] = (byte) value;
		this.buffer[1] = (byte) (value >> 8);
		this.stream.Write(this.buffer, 0, 2);
		return value;
	}

	public ushort WriteUInt16(ushort value) {
		this.ThrowIfDisposed();
		this.buffer[0] = (byte) value;
		this.buffer[1] = (byte) (value >> 8);
		this.stream.Write(this.buffer, 0, 2);
		return value;
	}

	/// <summary>
	/// Keeps the low 16 bits, so 70000 (0x11170) is written 70 11; the full argument is returned.
	/// </summary>
	public long WriteLongAsInt16(long value) {
		this.ThrowIfDisposed();
		this.buffer[0] = (byte) value;
		this.buffer[1] = (byte) (value >> 8);
		this.stream.Write(this.buffer, 0, 2);
		return value;
	}

	public ulong WriteULongAsInt16(ulong value) {
		this.ThrowIfDisposed();
		this.buffer[0] = (byte) value;
		this.buffer[1] = (byte) (value >> 8);
		this.stream.Write(this.buffer, 0, 2);
		return value;
	}

	/// <summary>
	/// The cast truncates toward zero, so 3.7 is written 03 00 and -3.7 is written FD FF; the
	/// original double is returned.
	/// </summary>
	public double WriteDoubleAsInt16(double value) {
		this.ThrowIfDisposed();
		short converted = (short) value;
		this.buffer[0] = (byte) converted;
		this.buffer[1] = (byte) (converted >> 8);
		this.stream.Write(this.buffer, 0, 2);
		return value;
	}

	public void WriteEnumAsInt16(Enum value) {
		this.WriteInt16(Convert.ToInt16(value));
	}

	/// <summary>
	/// Also fills the 4-byte length slot; 0x12345678 is written 78 56 34 12.
	/// </summary>
	public int WriteInt32(int value) {
		this.ThrowIfDisposed();
		this.buffer[0] = (byte) value;
		this.buffer[1] = (byte) (value >> 8);
		this.buffer[2] = (byte) (value >> 16);
		this.buffer[3] = (byte) (value >> 24);
		this.stream.Write(this.buffer, 0, 4);
		return value;
	}

	public uint WriteUInt32(uint value) {
		this.ThrowIfDisposed();
		this.buffer[0] = (byte) value;
		this.buffer[1] = (byte) (value >> 8);
		this.buffer[2] = (byte) (value >> 16);
		this.buffer[3] = (byte) (value >> 24);
		this.stream.Write(this.buffer, 0, 4);
		return value;
	}

	public long WriteLongAsInt32(long value) {
		this.ThrowIfDisposed();
		this.buffer[0] = (byte) value;
		this.buffer[1] = (byte) (value >> 8);
		this.buffer[2] = (byte) (value >> 16);
		this.buffer[3] = (byte) (value >> 24);
		this.stream.Write(this.buffer, 0, 4);
		return value;
	}

	public ulong WriteULongAsInt32(ulong value) {
		this.ThrowIfDisposed();
		this.buffer[0] = (byte) value;
		this.buffer[1] = (byte) (value >> 8);
		this.buffer[2] = (byte) (value >> 16);
		this.buffer[3] = (byte) (value >> 24);
		this.stream.Write(this.buffer, 0, 4);
		return value;
	}

	public double WriteDoubleAsInt32(double value) {
		this.ThrowIfDisposed();
		int converted = (int) value;
		this.buffer[0] = (byte) converted;
		this.buffer[1] = (byte) (converted >> 8);
		this.buffer[2] = (byte) (converted >> 16);
		this.buffer[3] = (byte) (converted >> 24);
		this.stream.Write(this.buffer, 0, 4);
		return value;
	}

	/// <summary>
	/// BitConverter.GetBytes and ToInt32 use the same machine byte order, so the int carries the
	/// float's IEEE 754 bits unchanged before they are written low byte first: 1.0f (0x3F800000)
	/// becomes 00 00 80 3F.
	/// </summary>
	public float WriteSingle(float value) {
		this.WriteInt32(BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
		return value;
	}

	public void WriteEnumAsInt32(Enum value) {
		this.WriteInt32(Convert.ToInt32(value));
	}

	/// <summary>
	/// Stores whole milliseconds truncated toward zero in 4 bytes, so 1.9 ms is written as 1.
	/// </summary>
	public TimeSpan WriteTimeSpan(TimeSpan value) {
		this.ThrowIfDisposed();
		int milliseconds = (int) value.TotalMilliseconds;
		this.buffer[0] = (byte) milliseconds;
		this.buffer[1] = (byte) (milliseconds >> 8);
		this.buffer[2] = (byte) (milliseconds >> 16);
		this.buffer[3] = (byte) (milliseconds >> 24);
		this.stream.Write(this.buffer, 0, 4);
		return value;
	}

	/// <summary>
	/// Writes 5 bytes: a flag that is 1 when value is earlier than reference, then the absolute
	/// difference in whole milliseconds, low byte first. For value 1.5 s and reference 2 s that is
	/// 01 F4 01 00 00. The returned 500 has no sign; the sign lives only in the flag byte.
	/// </summary>
	public int WriteTimeSpanDelta(TimeSpan value, TimeSpan reference) {
		this.ThrowIfDisposed();
		int milliseconds = value >= reference
			? (int) (value - reference).TotalMilliseconds
			: (int) (reference - value).TotalMilliseconds;
		this.buffer[0] = (byte) (value < reference ? 1 : 0);
		this.buffer[1] = (byte) milliseconds;
		this.buffer[2] = (byte) (milliseconds >> 8);
		this.buffer[3] = (byte) (milliseconds >> 16);
		this.buffer[4] = (byte) (milliseconds >> 24);
		this.stream.Write(this.buffer, 0, 5);
		return milliseconds;
	}

	public void WriteEnumAsInt64(Enum value) {
		this.WriteInt64(Convert.ToInt64(value));
	}

	public long WriteInt64(long value) {
		this.ThrowIfDisposed();
		this.buffer[0] = (byte) value;
		this.buffer[1] = (byte) (value >> 8);
		this.buffer[2] = (byte) (value >> 16);
		this.buffer[3] = (byte) (value >> 24);
		this.buffer[4] = (byte) (value >> 32);
		this.buffer[5] = (byte) (value >> 40);
		this.buffer[6] = (byte) (value >> 48);
		this.buffer[7] = (byte) (value >> 56);
		this.stream.Write(this.buffer, 0, 8);
		return value;
	}

	public ulong WriteUInt64(ulong value) {
		this.ThrowIfDisposed();
		this.buffer[0] = (byte) value;
		this.buffer[1] = (byte) (value >> 8);
		this.buffer[2] = (byte) (value >> 16);
		this.buffer[3] = (byte) (value >> 24);
		this.buffer[4] = (byte) (value >> 32);
		this.buffer[5] = (byte) (value >> 40);
		this.buffer[6] = (byte) (value >> 48);
		this.buffer[7] = (byte) (value >> 56);
		this.stream.Write(this.buffer, 0, 8);
		return value;
	}

	/// <summary>
	/// ToFileTime converts to UTC and counts 100-nanosecond intervals from the Windows file-time
	/// epoch, throwing ArgumentOutOfRangeException for earlier instants; the 64-bit count is
	/// written low byte first.
	/// </summary>
	public void WriteDateTime(DateTime value) {
		this.ThrowIfDisposed();
		long fileTime = value.ToFileTime();
		this.buffer[0] = (byte) fileTime;
		this.buffer[1] = (byte) (fileTime >> 8);
		this.buffer[2] = (byte) (fileTime >> 16);
		this.buffer[3] = (byte) (fileTime >> 24);
		this.buffer[4] = (byte) (fileTime >> 32);
		this.buffer[5] = (byte) (fileTime >> 40);
		this.buffer[6] = (byte) (fileTime >> 48);
		this.buffer[7] = (byte) (fileTime >> 56);
		this.stream.Write(this.buffer, 0, 8);
	}

	/// <summary>
	/// ToFileTime uses the UTC instant, so the offset itself is not kept in the 8 bytes.
	/// </summary>
	public void WriteDateTimeOffset(DateTimeOffset value) {
		this.ThrowIfDisposed();
		long fileTime = value.ToFileTime();
		this.buffer[0] = (byte) fileTime;
		this.buffer[1] = (byte) (fileTime >> 8);
		this.buffer[2] = (byte) (fileTime >> 16);
		this.buffer[3] = (byte) (fileTime >> 24);
		this.buffer[4] = (byte) (fileTime >> 32);
		this.buffer[5] = (byte) (fileTime >> 40);
		this.buffer[6] = (byte) (fileTime >> 48);
		this.buffer[7] = (byte) (fileTime >> 56);
		this.stream.Write(this.buffer, 0, 8);
	}

	/// <summary>
	/// Writes 16 bytes: the low four bytes of GetWord0 through GetWord3 in that order, each low
	/// byte first.
	/// </summary>
	public Decimal128 WriteFourWordValue(Decimal128 value) {
		this.ThrowIfDisposed();
		this.buffer[0] = (byte) value.GetWord0();
		this.buffer[1] = (byte) (value.GetWord0() >> 8);
		this.buffer[2] = (byte) (value.GetWord0() >> 16);
		this.buffer[3] = (byte) (value.GetWord0() >> 24);
		this.buffer[4] = (byte) value.GetWord1();
		this.buffer[5] = (byte) (value.GetWord1() >> 8);
		this.buffer[6] = (byte) (value.GetWord1() >> 16);
		this.buffer[7] = (byte) (value.GetWord1() >> 24);
		this.buffer[8] = (byte) value.GetWord2();
		this.buffer[9] = (byte) (value.GetWord2() >> 8);
		this.buffer[10] = (byte) (value.GetWord2() >> 16);
		this.buffer[11] = (byte) (value.GetWord2() >> 24);
		this.buffer[12] = (byte) value.GetWord3();
		this.buffer[13] = (byte) (value.GetWord3() >> 8);
		this.buffer[14] = (byte) (value.GetWord3() >> 16);
		this.buffer[15] = (byte) (value.GetWord3() >> 24);
		this.stream.Write(this.buffer, 0, 16);
		return value;
	}

	/// <summary>
	/// Uses Guid.ToByteArray's layout, in which the first three fields are little-endian and the
	/// last eight bytes keep their order.
	/// </summary>
	public Guid WriteGuid(Guid value) {
		this.ThrowIfDisposed();
		this.stream.Write(value.ToByteArray(), 0, 16);
		return value;
	}

	/// <summary>
	/// Zero or negative count throws instead of writing nothing.
	/// </summary>
	public void WritePadding(int count) {
		this.ThrowIfDisposed();
		if (count <= 0) {
			throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079770875), count, StringResolver.GetString(-1079770854));
		}
		for (int i = 0; i < count; i++) {
			this.stream.WriteByte((byte) 0);
		}
	}

	/// <summary>
	/// A count of -1 means everything from offset to the end of data, so a 10-byte array with
	/// offset 3 writes 7 bytes. Other counts go to Stream.Write, which validates the range.
	/// </summary>
	public void WriteBytes(byte[] data, int offset, int count) {
		this.ThrowIfDisposed();
		if (data == null) {
			throw new ArgumentNullException(StringResolver.GetString(-1079770939), StringResolver.GetString(-1079764624));
		}
		if (count == -1) {
			count = data.Length - offset;
		}
		this.stream.Write(data, offset, count);
	}

	/// <summary>
	/// Writes 16 bytes as edges rather than size: Left, Top, Right (X + Width), Bottom (Y +
	/// Height). A rectangle at (10, 20) sized 30 by 40 becomes 10, 20, 40, 60.
	/// </summary>
	public void WriteRectangle(System.Drawing.Rectangle rectangle) {
		this.ThrowIfDisposed();
		this.WriteInt32(rectangle.Left);
		this.WriteInt32(rectangle.Top);
		this.WriteInt32(rectangle.Right);
		this.WriteInt32(rectangle.Bottom);
	}

	/// <summary>
	/// Writes a 2-byte char count, then one byte per char holding only its low 8 bits. U+00E9
	/// becomes E9, chars above U+00FF lose their high byte, and an empty string writes just 00 00.
	/// </summary>
	public void WriteString(string value) {
		this.ThrowIfDisposed();
		if (value == null) {
			throw new ArgumentNullException(StringResolver.GetString(-1079770918), StringResolver.GetString(-1079764624));
		}
		this.WriteInt16((short) value.Length);

		// Bytes are gathered in the scratch buffer and flushed each time it fills, then the
		// remainder, so a 20-char string goes out as 16 and then 4 bytes.
		int filled = 0;
		for (int i = 0; i < value.Length; i++) {
			this.buffer[filled++] = (byte) value[i];
			if (filled == 16) {
				this.stream.Write(this.buffer, 0, 16);
				filled = 0;
			}
		}
		if (filled > 0) {
			this.stream.Write(this.buffer, 0, filled);
		}
	}

	/// <summary>
	/// Always writes exactly length bytes: the chars' low bytes, then zeros. value must leave room
	/// for at least one zero, so ab with length 4 gives 61 62 00 00, while abc with length 3 throws
	/// ArgumentException.
	/// </summary>
	public void WriteFixedString(string value, int length) {
		this.ThrowIfDisposed();
		if (value == null) {
			throw new ArgumentNullException(StringResolver.GetString(-1079770897), StringResolver.GetString(-1079764624));
		}
		if (length <= 0) {
			throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079770908), length, StringResolver.GetString(-1079770608));
		}
		if (value.Length > length - 1) {
			throw new ArgumentException(StringResolver.GetString(-1079770887));
		}

		int filled = 0;
		for (int i = 0; i < length; i++) {
			this.buffer[filled++] = i < value.Length ? (byte) value[i] : (byte) 0;
			if (filled == 16) {
				this.stream.Write(this.buffer, 0, 16);
				filled = 0;
			}
		}
		if (filled > 0) {
			this.stream.Write(this.buffer, 0, filled);
		}
	}

	/// <summary>
	/// Each *At method saves Position, seeks to the absolute offset, writes, then restores
	/// Position, so appends continue where they left off. Bytes already at the offset are replaced,
	/// and the MemoryStream grows if the write runs past its end. If the inner write throws,
	/// Position stays at the offset.
	/// </summary>
	public void WriteByteAt(long position, byte value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteByte(value);
		this.stream.Position = current;
	}

	/// <summary>
	/// The int is narrowed to its low 8 bits, as in WriteLongAsByte.
	/// </summary>
	public void WriteByteAt(long position, int value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteLongAsByte((long) value);
		this.stream.Position = current;
	}

	public void WriteSByteAt(long position, sbyte value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteSByte(value);
		this.stream.Position = current;
	}

	public void WriteSByteAt(long position, int value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteLongAsSByte((long) value);
		this.stream.Position = current;
	}

	public void WriteBytesAt(long position, byte[] data) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteBytes(data, 0, -1);
		this.stream.Position = current;
	}

	public void WriteBoolAt(long position, bool value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteBool(value);
		this.stream.Position = current;
	}

	/// <summary>
	/// Any nonzero int writes 1.
	/// </summary>
	public void WriteBoolAt(long position, int value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteBool(value != 0);
		this.stream.Position = current;
	}

	public void WriteInt16At(long position, short value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteInt16(value);
		this.stream.Position = current;
	}

	public void WriteInt16At(long position, long value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteLongAsInt16(value);
		this.stream.Position = current;
	}

	public void WriteUInt16At(long position, ushort value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteUInt16(value);
		this.stream.Position = current;
	}

	/// <summary>
	/// Writes the low 16 bits of the int, so 65535 and -1 both give FF FF.
	/// </summary>
	public void WriteUInt16At(long position, int value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteLongAsInt16((long) value);
		this.stream.Position = current;
	}

	/// <summary>
	/// Keeps only the low 32 bits; GetSegment uses this to fill the 4-byte slot.
	/// </summary>
	public void WriteInt32At(long position, long value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteLongAsInt32(value);
		this.stream.Position = current;
	}

	public void WriteUInt32At(long position, ulong value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteULongAsInt32(value);
		this.stream.Position = current;
	}

	public void WriteInt64At(long position, long value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteInt64(value);
		this.stream.Position = current;
	}

	public void WriteUInt64At(long position, ulong value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteUInt64(value);
		this.stream.Position = current;
	}

	/// <summary>
	/// Overwrites 2 + value.Length bytes at position, so a string longer than the one already there
	/// runs into the fields that follow it.
	/// </summary>
	public void WriteStringAt(long position, string value) {
		long current = this.stream.Position;
		this.stream.Position = position;
		this.WriteString(value);
		this.stream.Position = current;
	}

	/// <summary>
	/// Seeks to position and reads up to count bytes into target from index 0. Unlike the *At
	/// writers it does not restore Position, so the next write lands right after the bytes read
	/// rather than at the end.
	/// </summary>
	public void ReadBytes(byte[] target, int position, int count) {
		this.stream.Position = position;
		this.stream.Read(target, 0, count);
	}

	/// <summary>
	/// Fills the length slot with the byte count after the slot, then copies the whole stream into
	/// an array rented from ArrayPool.Shared. Example: default prefix, a 2-byte command and one
	/// Int32 give 10 bytes, so the slot holds 6. The rented array may be longer than the data, so
	/// consumers must use the segment's Count, and nothing here returns the array to the pool.
	/// </summary>
	public ArraySegment<byte> GetSegment() {
		int length;
		this.ThrowIfDisposed();
		if (this.hasLengthPrefix) {
			if (this.shortLengthPrefix) {
				short total = (short) this.GetLength();
				length = total;
				this.WriteInt16At(0L, (long) (total - 2));
			} else {
				length = (int) this.GetLength();
				this.WriteInt32At(0L, (long) (length - 4));
			}
		} else {
			length = (int) this.GetLength();
		}

		byte[] data = ArrayPool<byte>.Shared.Rent(length);
		// Rewinds so Read copies from offset 0. Position ends at the end of the stream, so further
		// writes still append, and a second GetSegment rewrites the slot with the new size.
		this.stream.Position = 0L;
		this.stream.Read(data, 0, length);
		return new ArraySegment<byte>(data, 0, length);
	}

	private void ThrowIfDisposed() {
		if (this.IsDisposed()) {
			throw new ObjectDisposedException(this.GetType().FullName);
		}
	}

	/// <summary>
	/// Repeat calls do nothing. The disposed flag is set before the scratch buffer goes back to the
	/// pool, so any later Write stops in ThrowIfDisposed instead of touching an array the pool may
	/// have handed out again.
	/// </summary>
	public void Dispose() {
		if (!this.IsDisposed()) {
			this.stream.Dispose();
			this.SetIsDisposed(true);
			ArrayPool<byte>.Shared.Return(this.buffer, false);
		}
	}
}
