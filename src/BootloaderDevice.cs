/// <summary>
/// The instrument of USB id 35, a loader that runs as firmware; ypw restarts it into the firmware
/// update bootloader (USB id 32), as SlammerDevice3.RestartDevice does.
/// </summary>
internal sealed class BootloaderDevice : DeviceBase
{
	public BootloaderDevice(DeviceArgs args) : base(args, 4)
	{
	}

	public void ypw()
	{
		WriteClassBytes(SlammerDevice3.CommandCode.RESTART);
	}
}
