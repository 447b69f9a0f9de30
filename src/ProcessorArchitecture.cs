/// <summary>
/// Processor architectures; X32 is value zero and the default.
/// </summary>
internal enum ProcessorArchitecture
{
	X32,
	X64
}
