internal struct SequenceByteReader : IBufferReader<System.Buffers.ReadOnlySequence<byte>>
{
  public int ReadBytes(ref System.Buffers.ReadOnlySequence<byte> sequence, byte[] buffer, int offset, int count)
  {
    // Zero or negative count copies nothing and leaves the sequence unchanged.
    if (count <= 0)
      return 0;
    // Only the first segment is read, so a call can return fewer bytes than requested even when
    // more data follows.
    System.ReadOnlyMemory<byte> readOnlyMemory = sequence.First;
    System.ReadOnlySpan<byte> span = readOnlyMemory.Span;
    int copied = System.Math.Min(span.Length, count);
    span.Slice(0, copied).CopyTo(System.MemoryExtensions.AsSpan<byte>(buffer, offset));
    // Advances the caller's sequence past the copied bytes.
    sequence = sequence.Slice((long) copied);
    return copied;
  }
}
