/*
 * Extension methods that wrap IBufferReader2 and IUnsafeStream calls. They translate raw counts
 * into nx status values and advance caller offsets by the bytes moved.
 */
using System;

static partial class DecodeExtensions
{
    public static bool TryReadValue(this IBufferReader2 reader, byte[] buffer, ref int offset, int count)
    {
        // Calls the int-returning overload, advances offset by the bytes read, and reports whether
        // any were read.
        int read = TryReadValue(reader, buffer, offset, count);
        offset += read;
        return read != 0;
    }

    public static nx ReadResult(this IBufferReader2 reader, byte[] buffer, ref int offset, int count, bool final)
    {
        int result = ReadResult(reader, buffer, offset, count, final);
        // A negative result signals the end, with the byte count as its magnitude. For example, -5
        // advances offset by 5 and yields Finished, 5 yields Success, and 0 yields None.
        offset += Math.Abs(result);
        return result switch
        {
            0 => nx.None,
            >= 0 => nx.Success,
            _ => nx.Finished
        };
    }

    public unsafe static nx DecodeSpan(this IBufferReader2 reader, byte* input, int inputLength, byte* output, int outputLength, bool anyAvailable, bool final, out int consumed, out int produced)
    {
        consumed = 0;
        produced = 0;
        if (inputLength > 0)
        {
            consumed = reader.ReadInto(input, inputLength);
        }

        return DecodeCore(reader, output, outputLength, anyAvailable, final, consumed, out produced);
    }

    private unsafe static nx DecodeCore(this IBufferReader2 reader, byte* output, int outputLength, bool anyAvailable, bool final, int consumed, out int produced)
    {
        produced = 0;
        int required = reader.ReadedCount();
        // With anyAvailable, one written byte is enough. Otherwise at least ReadedCount bytes are
        // needed. On a shortfall the method returns Incomplete if this call consumed input, and
        // None if it did not.
        if (reader.WrittenCount() < ((!anyAvailable) ? required : 1))
        {
            return (consumed > 0) ? nx.Incomplete : nx.None;
        }

        produced = reader.WriteFrom(output, outputLength, final);
        if (final && produced < 0)
        {
            // On a final call, a negative count marks the end. Its sign is flipped so the caller
            // receives a byte count.
            produced = -produced;
            return nx.Finished;
        }

        return nx.Success;
    }

    public unsafe static nx DecodeAt(this IBufferReader2 reader, byte* output, int outputLength, bool final, out int produced)
    {
        // No input is supplied, so consumed is 0 and a shortfall reports None.
        return reader.DecodeCore(output, outputLength, true, final, 0, out produced);
    }

    public unsafe static bool TryCopyBlock(this IUnsafeStream stream, byte* source, int count, byte* destination, int capacity, out int copied)
    {
        copied = 0;
        if (count <= 0)
        {
            return false;
        }

        copied = stream.Read(source, count, 0);
        // Fails when nothing was read or when the read exceeds capacity. In that case copied still
        // holds the read count.
        if (copied <= 0 || capacity < copied)
        {
            return false;
        }

        stream.WriteBlock(destination, -copied, copied);
        return true;
    }
}
