/// <summary>
/// The instrument of USB id 35, a loader that runs as firmware; Restart restarts it into the firmware
/// update bootloader (USB id 32), as SlammerDevice3.RestartDevice does.
/// </summary>
internal sealed class BootloaderDevice : DeviceBase
{
	public BootloaderDevice(DeviceArgs args) : base(args, 4)
	{
	}

	public void Restart()
	{
		WriteClassBytes(SlammerDevice3.CommandCode.RESTART);
	}
}
