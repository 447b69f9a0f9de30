/// <summary>
/// Where a DeviceConnection stands: no device, identified, running its bootloader or running its
/// firmware.
/// </summary>
public enum ConnectionState
{
	Disconnected,
	Identified,
	Bootloader,
	Firmware
}
