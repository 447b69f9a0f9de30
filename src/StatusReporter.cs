/// <summary>
/// The instrument of USB id 34; the program only keeps its connection.
/// </summary>
internal sealed class StatusReporter : DeviceBase
{
	public StatusReporter(DeviceArgs args) : base(args, 4)
	{
	}
}
