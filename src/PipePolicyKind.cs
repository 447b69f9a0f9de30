/// <summary>
/// WinUSB pipe policy types (WinUsb_SetPipePolicy).
/// </summary>
internal enum PipePolicyKind
{
	ShortPacketTerminate = 1,
	AutoClearStall = 2,
	PipeTransferTimeout = 3,
	IgnoreShortPackets = 4,
	AllowPartialReads = 5,
	AutoFlush = 6,
	RawIo = 7,
	MaximumTransferSize = 8
}
