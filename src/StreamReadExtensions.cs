/*
 * Fills a buffer with an exact byte count by calling a generic buffer reader repeatedly, threading
 * its state by reference. A read that comes back short ends in an EndOfStreamException.
 */
using System.IO;

internal static class StreamReadExtensions
{
    private static EndOfStreamException CreateEndOfStreamException()
    {
        return new EndOfStreamException(StringResolver.GetString(-1079740140));
    }

    /// <summary>
    /// Reads exactly <paramref name="count"/> bytes, or nothing when the stream has already ended and that is allowed.
    /// </summary>
    public static int ReadExactly<TStreamReader, TStreamState>(this TStreamReader reader, ref TStreamState state, byte[] buffer, int offset, int count, bool allowEndOfStream)
        where TStreamReader : IBufferReader<TStreamState>
    {
        int totalRead = 0;
        while (count > 0)
        {
            int read = reader.Read(ref state, buffer, offset + totalRead, count);
            if (read == 0)
            {
                // Ending is allowed only before any byte arrives. With count 10, reads of 4 and
                // then 0 throw.
                if (!(totalRead == 0 & allowEndOfStream))
                {
                    throw CreateEndOfStreamException();
                }

                return 0;
            }

            totalRead += read;
            count -= read;
        }

        // Equals the requested count here; a count of 0 returns 0 without reading.
        return totalRead;
    }
}
