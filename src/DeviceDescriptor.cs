/// <summary>
/// Value type of fourteen public fields in declared order, ten bytes and four ushorts, named only
/// by their position.
/// </summary>
internal struct DeviceDescriptor
{
    public byte Slot0;
    public byte Slot1;
    public ushort Slot2;
    public byte Slot3;
    public byte Slot4;
    public byte Slot5;
    public byte Slot6;
    public ushort Slot7;
    public ushort Slot8;
    public ushort Slot9;
    public byte Slot10;
    public byte Slot11;
    public byte Slot12;
    public byte Slot13;
}
