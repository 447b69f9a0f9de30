/// <summary>
/// The bootloader's answer to a firmware block.
/// </summary>
public enum ResponseStatus
{
	RequestNextBlock = 1,
	ChecksumFailed = 2,
	VerifyFailed = 3
}
