using System;
using System.Windows.Forms;

internal sealed class DeviceNotificationWindow : NativeWindow, IDisposable
{
	private readonly IDeviceChangeHandler handler;

	private Guid interfaceClass;

	private IntPtr registration;

	public DeviceNotificationWindow(IDeviceChangeHandler handler, Control control, Guid interfaceClass)
	{
		this.interfaceClass = interfaceClass;
		control.HandleCreated += Control_HandleCreated;
		control.HandleDestroyed += Control_HandleDestroyed;
		this.handler = handler;
	}

	public DeviceNotificationWindow(IDeviceChangeHandler handler, IntPtr hwnd, Guid interfaceClass)
	{
		this.interfaceClass = interfaceClass;
		Register(hwnd);
		this.handler = handler;
	}

	private void Control_HandleCreated(object sender, EventArgs e)
	{
		try
		{
			IntPtr handle = ((Control)sender).Handle;
			Register(handle);
		}
		catch (NativeCallException innerException)
		{
			throw new DuplicateKeyException(StringResolver.GetString(-1079748598), innerException);
		}
	}

	private void Control_HandleDestroyed(object sender, EventArgs e)
	{
		try
		{
			Unregister();
		}
		catch (NativeCallException innerException)
		{
			throw new DuplicateKeyException(StringResolver.GetString(-1079746618), innerException);
		}
	}

	private void Register(IntPtr hwnd)
	{
		AssignHandle(hwnd);
		if (registration != IntPtr.Zero)
		{
			DeviceNotificationApi.Unregister(registration);
			registration = IntPtr.Zero;
		}
		DeviceNotificationApi.Register(hwnd, interfaceClass, ref registration);
	}

	private void Unregister()
	{
		if (registration != IntPtr.Zero)
		{
			DeviceNotificationApi.Unregister(registration);
			registration = IntPtr.Zero;
		}
	}

	protected override void WndProc(ref Message msg)
	{
		switch (msg.Msg)
		{
		case 130:
			Unregister();
			break;
		case 537:
			handler.OnDeviceChange(msg);
			break;
		}
		base.WndProc(ref msg);
	}

	public void Dispose()
	{
		Dispose3(true);
		GC.SuppressFinalize(this);
	}

	protected void Dispose3(bool disposing)
	{
		if (registration != IntPtr.Zero)
		{
			ReleaseHandle();
			DeviceNotificationApi.Unregister(registration);
			registration = IntPtr.Zero;
		}
	}
}
