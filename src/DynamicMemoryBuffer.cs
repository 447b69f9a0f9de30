using System;

/// <summary>
/// Pinned native buffer whose valid data runs from the start to the current position; reads and
/// writes replace the content instead of appending.
/// </summary>
internal sealed class DynamicMemoryBuffer : DisposableBase, IUnsafeStream, IDisposable
{
    private NativeBuffer _source;
    private readonly int _bufferLength;
    private int _readOffset;
    private readonly int _readLimit;

    public DynamicMemoryBuffer(int readCapacity)
    {
        // At least 1024 bytes, rounded up to a multiple of 1024, so 1500 gives 2048.
        readCapacity = MemoryHelpers.RoundUp(Math.Max(readCapacity, 1024), 1024);
        _readLimit = readCapacity;
        // Eight bytes of slack past the read limit, and eight more in the allocation below; 2048
        // gives 2056 here and 2064 allocated.
        _bufferLength = _readLimit + 8;
        _readOffset = 0;

        NativeBuffer.Allocate(out _source, _bufferLength + 8, false);
    }

    private unsafe byte* _head => _source.GetPointer();

    public int GetCapacity() => _readLimit;

    public int GetPosition() => _readOffset;

    /// <summary>
    /// A non-positive length means the full read limit; a larger one throws.
    /// </summary>
    public unsafe int Read(byte* source, int count, int length = 0)
    {
        ThrowIfDisposed();

        if (length <= 0)
        {
            length = _readLimit;
        }
        if (length > _readLimit)
        {
            throw new InvalidOperationException();
        }

        var read = NativeInterop.CompareBytes(source, count, _head, _bufferLength);

        if (read < 0)
        {
            throw new InvalidOperationException();
        }

        // The position becomes the value the comparison returns; a negative result throws and
        // leaves the position unchanged.
        _readOffset = read;
        return _readOffset;
    }

    public unsafe int Write(byte* source, int wordLength)
    {
        ThrowIfDisposed();

        // A non-positive length empties the buffer rather than throwing.
        if (wordLength <= 0)
        {
            _readOffset = 0;
            return 0;
        }

        // Writes may use the slack up to the buffer length, beyond the capacity reported by
        // GetCapacity.
        if (wordLength > _bufferLength)
        {
            throw new InvalidOperationException();
        }

        MemoryHelpers.Copy(_head, source, wordLength);

        _readOffset = wordLength;
        return wordLength;
    }

    public unsafe void WriteBlock(byte* target, int offset, int count)
    {
        ThrowIfDisposed();
        // The offset is relative to the current position, so callers pass a negative value to
        // reach earlier bytes.
        offset = _readOffset + offset;

        if (offset < 0 || count < 0 || offset + count > _readOffset)
        {
            throw new InvalidOperationException();
        }

        MemoryHelpers.Copy(target, _head + offset, count);
    }

    public unsafe byte* Allocate(int byteOffset)
    {
        ThrowIfDisposed();
        byteOffset += _readOffset;

        // Only pointers from the start up to the current position are handed out.
        if (byteOffset < 0 || byteOffset > _readOffset)
        {
            throw new InvalidOperationException();
        }

        return _head + byteOffset;
    }

    protected override void OnDisposing()
    {
        base.OnDisposing();
        _source.Free();
    }
}
