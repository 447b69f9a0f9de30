/// <summary>
/// The kind of a USB pipe (USBD_PIPE_TYPE).
/// </summary>
internal enum EndpointType
{
	Control,
	Isochronous,
	Bulk,
	Interrupt
}
