/// <summary>
/// An instrument's state in a Status message.
/// </summary>
public enum DeviceStatus
{
	Idle,
	Completed,
	Aborted,
	Locked
}
