using System;
using System.Collections.Concurrent;
using System.Diagnostics;

internal sealed class BufferPool : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private static readonly string Type = typeof (BufferPool).FullName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int BlockSize;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte[] Buffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly BlockingCollection<int> FreeBlockIndices;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ConcurrentDictionary<int, int> UsedBlocks;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool Disposed;

    public BufferPool(int blockSize, int capacity)
    {
        if (blockSize < 1)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079770196), blockSize, StringResolver.GetString(-1079770207));
        }

        if (capacity < 1)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079770284), capacity, StringResolver.GetString(-1079770263));
        }

        this.BlockSize = blockSize;
        this.Buffer = new byte[blockSize*capacity];
        this.FreeBlockIndices = new BlockingCollection<int>(capacity);

        for (int i = 0; i < capacity; i++)
        {
            this.FreeBlockIndices.Add(blockSize*i);
        }

        this.UsedBlocks = new ConcurrentDictionary<int, int>(capacity, capacity);
    }

    public int GetSegmentSize() => this.BlockSize;

    public int GetAvailableCount()
    {
        lock (this.FreeBlockIndices)
            return this.Disposed ? 0 : this.FreeBlockIndices.Count;
    }

    public bool IsDisposed()
    {
        return this.Disposed;
    }

    public ArraySegment<byte> Rent()
    {
        lock (this.FreeBlockIndices)
        {
            if (this.Disposed)
            {
                throw new ObjectDisposedException(Type);
            }
        }

        int num;

        try
        {
            num = this.FreeBlockIndices.Take();
        }
        catch (InvalidOperationException)
        {
            throw new ObjectDisposedException(Type);
        }

        this.UsedBlocks[num] = num;
        return new ArraySegment<byte>(this.Buffer, num, this.GetSegmentSize());
    }

    public void Return(ArraySegment<byte> memoryBlock)
    {
        lock (this.FreeBlockIndices)
        {
            if (this.Disposed)
            {
                throw new ObjectDisposedException(Type);
            }
        }

        int num;
        if (memoryBlock.Array != this.Buffer || memoryBlock.Count != this.GetSegmentSize() || !this.UsedBlocks.TryRemove(memoryBlock.Offset, out num))
        {
            throw new ArgumentException(StringResolver.GetString(-1079770341), StringResolver.GetString(-1079770432));
        }

        try
        {
            this.FreeBlockIndices.Add(num);
        }
        catch (InvalidOperationException)
        {
            throw new ObjectDisposedException(Type);
        }
    }

    public void Dispose()
    {
        lock (this.FreeBlockIndices)
        {
            if (!this.Disposed)
            {
                this.FreeBlockIndices.CompleteAdding();

                int num;
                while (this.FreeBlockIndices.TryTake(out num))
                {
                    this.UsedBlocks[num] = num;
                }

                this.Disposed = true;
            }
        }
    }
}
