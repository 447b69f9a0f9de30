/// <summary>
/// What a DeviceConnection's status change reports.
/// </summary>
public enum ProgressKind
{
	Update
}
