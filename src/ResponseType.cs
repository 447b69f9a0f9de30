/// <summary>
/// The first byte of each message an instrument sends (SlammerDevice2, SlammerDevice3); the
/// simulated instrument uses the same values.
/// </summary>
public enum ResponseType : byte
{
	DeviceInfo = 1,
	Status = 2,
	Setting = 3,
	Voltage = 4,
	Power = 5,
	Waveform = 6,
	Channels = 7,
	Rails = 8,
	RailCells = 9,
	Stage = 10
}
