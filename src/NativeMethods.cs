using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

/// <summary>
/// The Windows calls the USB link needs besides WinUSB: opening a device path, and listing the
/// present USB devices (SetupAPI, device interface GUID_DEVINTERFACE_USB_DEVICE).
/// </summary>
internal static class NativeMethods
{
	private static readonly Guid UsbDeviceInterface = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

	[StructLayout(LayoutKind.Sequential)]
	private struct DeviceInterfaceData
	{
		public int Size;
		public Guid InterfaceClass;
		public int Flags;
		public IntPtr Reserved;
	}

	[DllImport("kernel32.dll", EntryPoint = "CreateFileW", SetLastError = true, CharSet = CharSet.Unicode)]
	private static extern SafeFileHandle CreateFileW(string fileName, uint desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, IntPtr templateFile);

	[DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
	private static extern IntPtr SetupDiGetClassDevs(ref Guid classGuid, IntPtr enumerator, IntPtr parent, int flags);

	[DllImport("setupapi.dll", SetLastError = true)]
	private static extern bool SetupDiEnumDeviceInterfaces(IntPtr deviceInfoSet, IntPtr deviceInfoData, ref Guid classGuid, int index, ref DeviceInterfaceData interfaceData);

	[DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
	private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr deviceInfoSet, ref DeviceInterfaceData interfaceData, IntPtr detail, int detailSize, out int requiredSize, IntPtr deviceInfoData);

	[DllImport("setupapi.dll", SetLastError = true)]
	private static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

	public static SafeFileHandle CreateFile(string fileName, uint desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, int templateFile)
	{
		return CreateFileW(fileName, desiredAccess, shareMode, securityAttributes, creationDisposition, flagsAndAttributes, new IntPtr(templateFile));
	}

	/// <summary>
	/// The paths of the USB devices present (DIGCF_PRESENT | DIGCF_DEVICEINTERFACE).
	/// </summary>
	public static List<string> GetUsbDevicePaths()
	{
		List<string> paths = new List<string>();
		Guid guid = UsbDeviceInterface;
		IntPtr deviceInfoSet = SetupDiGetClassDevs(ref guid, IntPtr.Zero, IntPtr.Zero, 0x12);
		if (deviceInfoSet == new IntPtr(-1))
			throw NativeCallException.FromLastError("SetupDiGetClassDevs failed");
		try
		{
			DeviceInterfaceData data = new DeviceInterfaceData { Size = Marshal.SizeOf(typeof(DeviceInterfaceData)) };
			for (int index = 0; SetupDiEnumDeviceInterfaces(deviceInfoSet, IntPtr.Zero, ref guid, index, ref data); index++)
			{
				SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref data, IntPtr.Zero, 0, out int size, IntPtr.Zero);
				IntPtr detail = Marshal.AllocHGlobal(size);
				try
				{
					// SP_DEVICE_INTERFACE_DETAIL_DATA_W: its cbSize (8 in a 64-bit process, 6 in a
					// 32-bit one), then the path from offset 4.
					Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 6);
					if (SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref data, detail, size, out size, IntPtr.Zero))
						paths.Add(Marshal.PtrToStringUni(detail + 4));
				}
				finally
				{
					Marshal.FreeHGlobal(detail);
				}
			}
		}
		finally
		{
			SetupDiDestroyDeviceInfoList(deviceInfoSet);
		}
		return paths;
	}
}
