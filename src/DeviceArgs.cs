using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// An opened instrument: its identity, its string descriptors (GetField: 2 the product name, 3
/// the model code, 4 the firmware build date, 5 its time, 6 the serial number bits), control
/// transfers (SendControl) and the two bulk pipes DeviceBase reads and writes. The link is WinUSB
/// (WinUsbDevice) where winusb.dll exists, and the simulated instrument (stubs/Instrument)
/// elsewhere.
/// </summary>
public sealed class DeviceArgs : IDisposable
{
	internal static readonly bool IsWinUsbPresent = Environment.OSVersion.Platform == PlatformID.Win32NT && File.Exists(Path.Combine(Environment.SystemDirectory, "winusb.dll"));

	/// <summary>
	/// The USB product ids of the instruments: bootloaders 32 and 35, 34, the LSS 33, the LSP 64,
	/// the LSP-AD 65.
	/// </summary>
	private static readonly int[] ProductIds = { 32, 33, 34, 35, 64, 65 };

	private readonly WinUsbDevice usb;
	private readonly SimulatedLink simulated;
	private readonly ushort language;
	private readonly byte readPipe;
	private readonly byte writePipe;
	private UsbDeviceInfo info;

	public DeviceArgs(string path)
	{
		info.Path = path;
		if (IsWinUsbPresent)
		{
			usb = new WinUsbDevice();
			usb.Open(path);
			language = usb.GetLanguageIds()[0];
			DeviceDescriptor descriptor = usb.GetDeviceDescriptor();
			info.VendorId = descriptor.Slot7;
			info.ProductId = descriptor.Slot8;
			info.Product = GetField(descriptor.Slot11);
			info.SerialNumber = GetField(descriptor.Slot12);
			usb.GetPipes(0, out _, out EndpointInfo[] pipes);
			// Bit 7 of a pipe id marks the pipe into the host.
			readPipe = pipes.First(pipe => pipe.Handle == EndpointType.Bulk && (pipe.Flags & 0x80) != 0).Flags;
			writePipe = pipes.First(pipe => pipe.Handle == EndpointType.Bulk && (pipe.Flags & 0x80) == 0).Flags;
			usb.SetPipePolicy(0, readPipe, PipePolicyKind.PipeTransferTimeout, 100u);
		}
		else
		{
			simulated = SimulatedLink.Open(path);
			info.ProductId = simulated.ProductId;
			info.Product = GetField(2);
			info.SerialNumber = GetField(3);
		}
	}

	/// <summary>
	/// The paths of the instruments present.
	/// </summary>
	internal static List<string> GetPaths()
	{
		if (!IsWinUsbPresent)
			return SimulatedLink.GetPaths().ToList();
		return NativeMethods.GetUsbDevicePaths().Where(path => ProductIds.Any(id => path.ToLowerInvariant().Contains("pid_" + id.ToString("x4")))).ToList();
	}

	public string GetProduct() => info.Product;

	public string GetSerialNumber() => info.SerialNumber;

	public int GetProductId() => info.ProductId;

	public string GetPath() => info.Path;

	public string GetField(int index) => usb != null ? usb.GetString((byte)index, language) : simulated.GetString(index);

	public string GetSignatureField(int index) => GetField(index);

	/// <summary>
	/// A control transfer out with no data.
	/// </summary>
	public void SendControl(int requestType, int request, int value, int index)
	{
		if (usb != null)
			usb.SendControl((byte)requestType, (byte)request, (ushort)value, (ushort)index, 0, new byte[0]);
		else
			simulated.Control(requestType, request, value, index);
	}

	/// <summary>
	/// One transfer from the device into buffer; 0 when none came within 100 ms. Throws once the
	/// device is gone.
	/// </summary>
	internal int Read(byte[] buffer)
	{
		if (usb == null)
			return simulated.Read(buffer, 100);
		try
		{
			return usb.ReadPipe(0, readPipe, buffer, 0, buffer.Length);
		}
		catch (NativeCallException ex) when (ex.NativeErrorCode == 121)
		{
			return 0;
		}
	}

	internal void Write(byte[] data, int offset, int count)
	{
		if (usb != null)
			usb.WritePipe(0, writePipe, data, offset, count);
		else
			simulated.Write(data, offset, count);
	}

	public void Dispose()
	{
		usb?.Dispose();
		simulated?.Dispose();
	}
}
