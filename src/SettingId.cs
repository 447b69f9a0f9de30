/// <summary>
/// The setting a Setting message from an instrument reports.
/// </summary>
public enum SettingId
{
	FirmwareChunk = 1,
	CalibrationCleared = 2,
	CalibrationChunk = 3,
	Rail = 4,
	Unlocked = 5
}
