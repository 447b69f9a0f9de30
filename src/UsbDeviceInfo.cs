/// <summary>
/// USB device description: text identity fields, path and 16-bit vendor and product IDs.
/// </summary>
internal struct UsbDeviceInfo
{
	public string Manufacturer;

	public string Product;

	public string SerialNumber;

	public string Path;

	public ushort VendorId;

	public ushort ProductId;
}
