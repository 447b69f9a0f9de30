/*
 * Copies bytes from the wrapped ReadOnlyMemory<byte> into a caller buffer. The caller keeps the
 * read cursor and passes it by reference; each read moves it forward by the count oil returns.
 */
using System;
using System.Runtime.CompilerServices;

internal readonly partial struct ByteSpanReader : IBufferReader<int>
{
    private readonly ReadOnlyMemory<byte> memory;

    public ByteSpanReader(ReadOnlyMemory<byte> memory)
    {
        this.memory = memory;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int Advance(ref int position, int count)
    {
        if (count > 0)
        {
            position = position + count;
        }
        return count;
    }

    public int Read(ref int position, byte[] buffer, int offset, int count)
    {
        return Advance(ref position, oil(position, buffer, offset, count));
    }
}
