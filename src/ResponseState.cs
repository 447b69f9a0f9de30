/// <summary>
/// Links a device connection to its owning device and that device's frame settings. Bind sets
/// Source and Owner, but replaces Result only when the device implements IDeviceCapabilities. The
/// getters return -1 or an empty string when Source is null.
/// </summary>
public sealed class ResponseState
{
	public DeviceConnection Source;

	public DeviceBase Owner;

	public FrameSettings Result;

	public int GetIndex()
	{
		return Source?.GetPointerWidth() ?? (-1);
	}

	public string GetName()
	{
		string text = Source?.modelCode;
		if (text == null)
		{
			return string.Empty;
		}
		return text;
	}

	internal void Bind(DeviceConnection connection)
	{
		Source = connection;
		DeviceBase device = (this.Owner = connection?.GetDevice());
		if (device is IDeviceCapabilities capabilities)
		{
			Result = capabilities.GetFrameSettings();
		}
	}
}
