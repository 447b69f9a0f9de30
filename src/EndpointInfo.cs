/// <summary>
/// Value record pairing an EndpointType handle with a flag byte, a ushort length and a kind byte.
/// </summary>
internal struct EndpointInfo
{
    public EndpointType Handle;
    public byte Flags;
    public ushort Length;
    public byte Kind;
}
