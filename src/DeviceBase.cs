using System;
using System.Buffers;
using System.IO;
using System.Threading;
using LibSlammer;

/// <summary>
/// Base of the instrument classes. Sends BinaryPacketWriter packets on the device's pipe, reads the
/// device's messages on a thread of its own and hands each to HandleMessage and then HandleResponse,
/// calls OnPollTimer every 100 ms, and raises the disconnect handlers (AddDisconnectedHandler) when the pipe fails.
/// A message from the device is a length of headerSize bytes (little-endian, the count of bytes
/// after it) and its payload; with a headerSize of 0 each transfer is one message.
/// </summary>
public abstract class DeviceBase : IDisposable
{
	internal readonly DeviceArgs fze;
	private readonly int headerSize;
	private readonly Timer pollTimer;
	private MemoryStream pending = new MemoryStream();
	private EventHandler disconnected;
	private volatile bool disposed;
	private bool reconnectEventSuppress;
	private bool deviceUpdateMode;
	private LSDeviceType deviceType = LSDeviceType.Invalid;
	private string name;
	private string signatureDate;
	private string signatureTime;
	private string versionInfo;
	private LSDeviceType hardwareType = LSDeviceType.Invalid;

	internal bool pollDiagnostics;
	internal int fwSendingIndex;
	internal byte[] fwFileContent;
	internal byte[] _firmware;
	internal int _fwPacketSent;
	internal DateTime deviceClock;
	internal DateTime _productionDate;

	protected DeviceBase(DeviceArgs args, int headerSize)
	{
		fze = args;
		this.headerSize = headerSize;
		new Thread(ReadLoop) { IsBackground = true, Name = nameof(DeviceBase) }.Start();
		pollTimer = new Timer(OnPollTick, null, 100, 100);
	}

	public LSDeviceType GetDeviceType() => deviceType;

	protected void SetDeviceType(LSDeviceType value)
	{
		deviceType = value;
	}

	public void AddDisconnectedHandler(EventHandler value)
	{
		disconnected += value;
	}

	/// <summary>
	/// Percent of the image sent in an upload (SlammerDevice's firmware, SlammerDevice2's file).
	/// </summary>
	public int GetProgress()
	{
		if (_firmware != null && _firmware.Length > 0)
			return (int)(100L * _fwPacketSent / _firmware.Length);
		if (fwFileContent != null && fwFileContent.Length > 0)
			return (int)(100L * fwSendingIndex / fwFileContent.Length);
		return 0;
	}

	/// <summary>
	/// While set, a failing pipe is not reported to the disconnect handlers.
	/// </summary>
	internal void SetReconnectEventSuppress(bool value)
	{
		reconnectEventSuppress = value;
	}

	internal void SetDeviceUpdateMode(bool value)
	{
		deviceUpdateMode = value;
	}

	internal void SetName(string value)
	{
		name = value;
	}

	internal string GetDeviceSignatureDateOut() => signatureDate;
	internal void SetDeviceSignatureDateOut(string value) { signatureDate = value; }
	internal string GetDeviceSignatureTimeOut() => signatureTime;
	internal void SetDeviceSignatureTimeOut(string value) { signatureTime = value; }
	internal string GetDeviceSignatureTypeOut() => fze.GetSignatureField(3);
	internal string GetProductionDate() => signatureDate;
	internal void SetProductionDate(string value) { signatureDate = value; }
	internal string GetProductionTime() => signatureTime;
	internal void SetProductionTime(string value) { signatureTime = value; }

	internal void SetVersionInfo(string value)
	{
		versionInfo = value;
	}

	internal void SetHardwareType(LSDeviceType value)
	{
		hardwareType = value;
	}

	/// <summary>
	/// The framing of SlammerDevice2 and SlammerDevice3: [u16 length][payload], the payload
	/// starting with the command byte.
	/// </summary>
	internal virtual BinaryPacketWriter CreateCommand()
	{
		return new BinaryPacketWriter(true, false, true);
	}

	internal virtual BinaryPacketWriter CreateCommand(Enum id)
	{
		return new BinaryPacketWriter(id, true, true, false, true);
	}

	/// <summary>
	/// A packet with no length and no command, for raw blocks.
	/// </summary>
	internal BinaryPacketWriter PayloadGet()
	{
		return new BinaryPacketWriter(false);
	}

	/// <summary>
	/// A packet for a device that is gone is dropped: the read loop reports the loss.
	/// </summary>
	internal void Send(BinaryPacketWriter writer)
	{
		ArraySegment<byte> segment = writer.GetSegment();
		try
		{
			lock (fze)
				fze.Write(segment.Array, segment.Offset, segment.Count);
		}
		catch (Exception ex)
		{
			Logger.IgnoreException(ex);
		}
		finally
		{
			ArrayPool<byte>.Shared.Return(segment.Array);
		}
	}

	internal void WriteClassBytes(BinaryPacketWriter writer)
	{
		Send(writer);
	}

	internal void WriteClassBytes(Enum command)
	{
		using (BinaryPacketWriter writer = CreateCommand(command))
			Send(writer);
	}

	/// <summary>
	/// A command with one value after it: a byte or a 16-bit integer.
	/// </summary>
	internal void WriteClassBytes<T>(Enum command, T value)
	{
		using (BinaryPacketWriter writer = CreateCommand(command))
		{
			switch ((object)value)
			{
				case byte b:
					writer.WriteByte(b);
					break;
				case short s:
					writer.WriteInt16(s);
					break;
			}
			Send(writer);
		}
	}

	internal virtual void HandleMessage(object sender, Message2 message)
	{
	}

	internal virtual void HandleResponse(object sender, Message2 message)
	{
	}

	internal virtual void OnClientDisconnect()
	{
	}

	internal virtual void OnPollTimer()
	{
	}

	private void OnPollTick(object state)
	{
		try
		{
			if (!disposed)
				OnPollTimer();
		}
		catch (Exception ex)
		{
			Logger.IgnoreException(ex);
		}
	}

	private void ReadLoop()
	{
		byte[] buffer = new byte[65536];
		try
		{
			while (!disposed)
			{
				int count = fze.Read(buffer);
				if (count > 0)
					Receive(buffer, count);
			}
		}
		catch (Exception ex)
		{
			if (disposed)
				return;
			Logger.IgnoreException(ex);
			try
			{
				OnClientDisconnect();
				if (!reconnectEventSuppress)
					disconnected?.Invoke(this, EventArgs.Empty);
			}
			catch (Exception handlerException)
			{
				Logger.LogException(handlerException);
			}
		}
	}

	/// <summary>
	/// Splits what came in into messages; a message's tail that has not come yet is kept for the
	/// next transfer.
	/// </summary>
	private void Receive(byte[] data, int count)
	{
		if (headerSize == 0)
		{
			Dispatch(new ArraySegment<byte>(data, 0, count));
			return;
		}
		pending.Write(data, 0, count);
		byte[] bytes = pending.GetBuffer();
		int length = (int)pending.Length;
		int start = 0;
		while (length - start >= headerSize)
		{
			int size = headerSize == 2 ? BitConverter.ToUInt16(bytes, start) : BitConverter.ToInt32(bytes, start);
			if (length - start < headerSize + size)
				break;
			Dispatch(new ArraySegment<byte>(bytes, start, headerSize + size));
			start += headerSize + size;
		}
		MemoryStream rest = new MemoryStream();
		rest.Write(bytes, start, length - start);
		pending = rest;
	}

	private void Dispatch(ArraySegment<byte> data)
	{
		BinaryStreamReader reader = new BinaryStreamReader(headerSize);
		reader.Write2(data, 0);
		Message2 message = new Message2(reader, headerSize);
		try
		{
			HandleMessage(this, message);
			HandleResponse(this, message);
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}
	}

	public void Dispose()
	{
		disposed = true;
		pollTimer.Dispose();
		fze.Dispose();
	}
}
