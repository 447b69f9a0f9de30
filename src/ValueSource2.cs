/// <summary>
/// Exposes the base writer's ReadCore result as a single int read.
/// </summary>
sealed class ValueSource2 : BufferWriterBase<BufferSegment, int>
{
    public int ReadValue() => ReadCore();
}
