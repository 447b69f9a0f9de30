/// <summary>
/// Value type of nine public bytes, named only by their position.
/// </summary>
internal struct InterfaceSettings
{
    public byte Byte0;
    public byte Byte1;
    public byte Byte2;
    public byte Byte3;
    public byte Byte4;
    public byte Byte5;
    public byte Byte6;
    public byte Byte7;
    public byte Byte8;
}
