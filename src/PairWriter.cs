/// <summary>
/// Writes its two unsigned 16-bit fields to the writer, first then second.
/// </summary>
public sealed class PairWriter
{
    public ushort firstValue;
    public ushort secondValue;

    public void WriteTo(BinaryPacketWriter writer)
    {
        writer.WriteUInt16(firstValue);
        writer.WriteUInt16(secondValue);
    }
}
