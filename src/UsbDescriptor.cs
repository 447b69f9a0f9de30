/// <summary>
/// The two bytes every USB descriptor starts with: its length and its type.
/// </summary>
internal struct UsbDescriptor
{
	public byte Length;
	public byte DescriptorType;
}
