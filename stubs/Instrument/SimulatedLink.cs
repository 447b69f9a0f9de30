// Stands in for the WinUSB link to an instrument (WinUsbDevice in the program), and for the
// listing of the devices present, where winusb.dll is absent: an opened link to a
// SimulatedInstrument that carries bytes both ways, one transfer at a time.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;

public sealed class SimulatedLink : IDisposable
{
	private readonly SimulatedInstrument instrument;
	private readonly BlockingCollection<byte[]> incoming = new BlockingCollection<byte[]>();
	private byte[] partial;
	private int partialOffset;
	private volatile bool closed;

	internal SimulatedLink(SimulatedInstrument instrument)
	{
		this.instrument = instrument;
	}

	/// <summary>
	/// The paths of the instruments on the bus.
	/// </summary>
	public static string[] GetPaths() => SimulatedInstrument.Present().Select(instrument => instrument.Path).ToArray();

	public static SimulatedLink Open(string path)
	{
		SimulatedInstrument found = SimulatedInstrument.Present().FirstOrDefault(instrument => string.Equals(instrument.Path, path, StringComparison.OrdinalIgnoreCase));
		if (found == null)
			throw new IOException("No device at " + path);
		return found.Connect();
	}

	public ushort ProductId => instrument.ProductId;

	public string GetString(int index) => instrument.GetString(index);

	/// <summary>
	/// A control transfer; the instrument needs none of them.
	/// </summary>
	public void Control(int requestType, int request, int value, int index)
	{
		CheckOpen();
	}

	public void Write(byte[] data, int offset, int count)
	{
		CheckOpen();
		byte[] packet = new byte[count];
		Buffer.BlockCopy(data, offset, packet, 0, count);
		instrument.Receive(this, packet);
	}

	/// <summary>
	/// What the instrument sent, as much as fits; 0 when nothing came within timeout
	/// milliseconds. Throws once the link is closed or the instrument gone.
	/// </summary>
	public int Read(byte[] buffer, int timeout)
	{
		if (partial == null)
		{
			CheckOpen();
			if (!incoming.TryTake(out partial, timeout))
				return 0;
			partialOffset = 0;
		}
		int count = Math.Min(buffer.Length, partial.Length - partialOffset);
		Buffer.BlockCopy(partial, partialOffset, buffer, 0, count);
		partialOffset += count;
		if (partialOffset == partial.Length)
			partial = null;
		return count;
	}

	internal void Send(byte[] message)
	{
		if (!closed)
			incoming.Add(message);
	}

	internal void Close()
	{
		closed = true;
	}

	private void CheckOpen()
	{
		if (closed)
			throw new IOException("The device is gone.");
	}

	public void Dispose()
	{
		closed = true;
		instrument.Disconnect(this);
	}
}
