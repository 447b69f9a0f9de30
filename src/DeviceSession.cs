using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// The program's client of its vendor backend, at the address in the settings (BackendHost,
/// BackendPort), reached directly or through the proxy given to SetSettings. A request is a frame
/// [Int32 length][Int16 DeviceCommand][payload] written by BinaryPacketWriter; the backend answers
/// with a frame of the same command, which the link's own thread reads and raises as the events
/// below.
/// </summary>
internal static class DeviceSession
{
	private static readonly object sync = new object();
	private static ConnectionBase settings;
	private static Socket socket;
	private static NetworkStream stream;
	private static SynchronizationContext uiContext;
	private static string activatingAccount;
	private static string activatingKey;
	private static DeviceConnection flashConnection;
	private static byte[] flashImage;

	private static event EventHandler<EventArgs> StatusChanged;
	private static event EventHandler<ErrorEventArgs> ErrorOccurred;
	private static event EventHandler<RecordState> CommandResponded;
	private static event EventHandler<ReadingEventArgs> DataReceived;
	private static event EventHandler<bool> OperationCompleted;

	/// <summary>
	/// The backend's answer to CheckUpdate: its newest release.
	/// </summary>
	public static event EventHandler<(string Version, int Size, string ReleaseNotes)> AlertRaised;

	public static void AddStatusChanged(EventHandler<EventArgs> value) => StatusChanged += value;

	public static void AddErrorOccurred(EventHandler<ErrorEventArgs> value) => ErrorOccurred += value;

	public static void AddCommandResponded(EventHandler<RecordState> value) => CommandResponded += value;

	public static void AddDataReceived(EventHandler<ReadingEventArgs> value) => DataReceived += value;

	public static void RemoveDataReceived(EventHandler<ReadingEventArgs> value) => DataReceived -= value;

	public static void AddOperationCompleted(EventHandler<bool> value) => OperationCompleted += value;

	public static void RemoveOperationCompleted(EventHandler<bool> value) => OperationCompleted -= value;

	/// <summary>
	/// The per-user folder for the layout and the sign-in token cache.
	/// </summary>
	public static string GetDataFolder()
	{
		return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), typeof(DeviceSession).Assembly.GetName().Name)).FullName;
	}

	/// <summary>
	/// Later connections go through this proxy (null: direct); an open link is closed so that the
	/// next one does.
	/// </summary>
	public static void SetSettings(ConnectionBase proxy)
	{
		settings = proxy;
		Disconnect();
	}

	public static bool IsConnected()
	{
		Socket link = socket;
		return link != null && link.Connected;
	}

	public static bool CanSendCommand()
	{
		return IsConnected();
	}

	public static bool Connect()
	{
		lock (sync)
		{
			if (IsConnected())
			{
				return true;
			}
			try
			{
				string host = UiSettingsStore.aead.BackendHost;
				int port = UiSettingsStore.aead.BackendPort;
				if (settings != null)
				{
					socket = settings.Connect2(host, port);
				}
				else
				{
					TcpClient client = new TcpClient();
					SocketHelper.ConnectWithTimeout(client, host, port, TimeSpan.FromSeconds(5));
					socket = client.Client;
				}
				stream = new NetworkStream(socket, true);
			}
			catch (Exception ex)
			{
				Logger.LogAttention(ex.Message, ex.InnerException?.Message);
				return false;
			}
			new Thread(Receive) { IsBackground = true }.Start(stream);
		}
		StatusChanged?.Invoke(null, EventArgs.Empty);
		return true;
	}

	public static void Ping()
	{
		if (!IsConnected())
		{
			Connect();
		}
	}

	/// <summary>
	/// Asks the backend to confirm the licence last activated here. Unless it does, the activation
	/// dialog opens on the calling UI thread once its message loop runs.
	/// </summary>
	public static void ValidateLicense()
	{
		uiContext = SynchronizationContext.Current;
		if (!Send(DeviceCommand.CheckPassword, packet =>
		{
			packet.WriteString(UiSettingsStore.aead.LicenseAccount);
			packet.WriteString(UiSettingsStore.aead.LicenseKey);
		}))
		{
			OnLicenseChecked(ReadingEventArgs.NotConnected);
		}
	}

	/// <summary>
	/// The backend's answer arrives on DataReceived, on the calling UI thread; a licence it confirms
	/// is kept for ValidateLicense.
	/// </summary>
	public static void Activate(string account, string key)
	{
		uiContext = SynchronizationContext.Current;
		activatingAccount = account;
		activatingKey = key;
		if (!Send(DeviceCommand.Activate, packet =>
		{
			packet.WriteString(account);
			packet.WriteString(key);
		}))
		{
			DataReceived?.Invoke(null, ReadingEventArgs.NotConnected);
		}
	}

	public static void SendSyncToken(string token)
	{
		Send(DeviceCommand.SyncToken, packet => packet.WriteString(token));
	}

	public static void CheckUpdate(string version)
	{
		Send(DeviceCommand.CheckUpdate, packet => packet.WriteString(version));
	}

	public static void SendDeviceConnected(DeviceConnection connection)
	{
		Send(DeviceCommand.DeviceConnected, packet => WriteDevice(packet, connection));
	}

	public static void SendRequestFirmware(DeviceConnection connection)
	{
		Send(DeviceCommand.RequestFirmware, packet => WriteDevice(packet, connection));
	}

	/// <summary>
	/// The backend is sent the image and answers with the checksum the device is to verify it by;
	/// the device is then flashed. OperationCompleted tells how it ended.
	/// </summary>
	public static void FlashFirmware(DeviceConnection connection, string file)
	{
		try
		{
			flashConnection = connection;
			flashImage = File.ReadAllBytes(file);
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
			OnFlashed(null, false);
			return;
		}
		if (!Send(DeviceCommand.FlashFirmware, packet =>
		{
			WriteDevice(packet, connection);
			packet.WriteInt32(flashImage.Length);
			packet.WriteBytes(flashImage, 0, -1);
		}))
		{
			OnFlashed(null, false);
		}
	}

	private static void WriteDevice(BinaryPacketWriter packet, DeviceConnection connection)
	{
		packet.WriteString(connection.modelCode);
		packet.WriteString(connection.GetSerialNumber() ?? string.Empty);
		packet.WriteString(connection.GetDevicePath() ?? string.Empty);
	}

	/// <summary>
	/// Connects first when needed; false when no backend could be reached.
	/// </summary>
	private static bool Send(DeviceCommand command, Action<BinaryPacketWriter> write)
	{
		if (!IsConnected() && !Connect())
		{
			return false;
		}
		try
		{
			using (BinaryPacketWriter packet = new BinaryPacketWriter(command))
			{
				write(packet);
				lock (sync)
				{
					SocketHelper.Send(stream, packet);
				}
			}
			return true;
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
			Disconnect();
			return false;
		}
	}

	private static void Disconnect()
	{
		NetworkStream link;
		lock (sync)
		{
			link = stream;
			stream = null;
			socket = null;
		}
		if (link != null)
		{
			link.Dispose();
			StatusChanged?.Invoke(null, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Reads the backend's frames until the link ends. A link closed here ends quietly; one that
	/// broke is reported on ErrorOccurred.
	/// </summary>
	private static void Receive(object state)
	{
		NetworkStream link = (NetworkStream)state;
		while (true)
		{
			BinaryStreamReader reader;
			try
			{
				// The reader is given the length prefix too, and starts after it.
				byte[] prefix = ReadFully(link, new byte[4]);
				reader = new BinaryStreamReader(prefix.Length);
				reader.Write2(new ArraySegment<byte>(prefix), 0);
				reader.Write2(new ArraySegment<byte>(ReadFully(link, new byte[BitConverter.ToInt32(prefix, 0)])), 0);
			}
			catch (Exception ex)
			{
				if (link == stream)
				{
					Disconnect();
					ErrorOccurred?.Invoke(null, new ErrorEventArgs(ex));
				}
				return;
			}
			try
			{
				Dispatch((DeviceCommand)reader.ReadInt16(), reader);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}
	}

	private static byte[] ReadFully(Stream link, byte[] buffer)
	{
		for (int done = 0, read; done < buffer.Length; done += read)
		{
			read = link.Read(buffer, done, buffer.Length - done);
			if (read == 0)
			{
				throw new EndOfStreamException();
			}
		}
		return buffer;
	}

	private static void Dispatch(DeviceCommand command, BinaryStreamReader reader)
	{
		switch (command)
		{
		case DeviceCommand.CheckPassword:
			OnLicenseChecked((ReadingEventArgs)reader.ReadInt32());
			break;
		case DeviceCommand.Activate:
			ReadingEventArgs result = (ReadingEventArgs)reader.ReadInt32();
			if (result == ReadingEventArgs.Success)
			{
				UiSettingsStore.aead.LicenseAccount = activatingAccount;
				UiSettingsStore.aead.LicenseKey = activatingKey;
				UiSettingsStore.aead.Save();
			}
			(uiContext ?? new SynchronizationContext()).Post(state => DataReceived?.Invoke(null, result), null);
			break;
		case DeviceCommand.SyncToken:
			CommandResponded?.Invoke(null, RecordState.FromSource(reader));
			break;
		case DeviceCommand.CheckUpdate:
			AlertRaised?.Invoke(null, (reader.ReadPrefixedString(), reader.ReadInt32(), reader.ReadPrefixedString()));
			break;
		case DeviceCommand.DeviceConnected:
			Logger.LogSuccess(string.Format("Device {0} registered: {1}.", reader.ReadPrefixedString(), reader.ReadBool()));
			break;
		case DeviceCommand.RequestFirmware:
			Logger.LogSuccess(string.Format("Newest firmware for device {0}: {1}.", reader.ReadPrefixedString(), reader.ReadPrefixedString()));
			break;
		case DeviceCommand.FlashFirmware:
			bool approved = reader.ReadBool();
			byte[] checksum = new byte[reader.ReadInt32()];
			for (int i = 0; i < checksum.Length; i++)
			{
				checksum[i] = reader.ReadByte2();
			}
			Flash(approved ? flashConnection.GetDevice() : null, checksum);
			break;
		}
	}

	private static void OnLicenseChecked(ReadingEventArgs result)
	{
		if (result != ReadingEventArgs.Success)
		{
			uiContext?.Post(state => new LoginForm().Show(), null);
		}
	}

	private static void Flash(DeviceBase device, byte[] checksum)
	{
		switch (device)
		{
		case SlammerDevice bootloader:
			bootloader.AddCompletedListener(OnFlashed);
			bootloader.UploadFirmware(checksum, flashImage);
			break;
		case SlammerDevice2 legacy:
			legacy.AddActiveStateChangedHandler(OnFlashed);
			legacy.StartCalibrationUpload(checksum, flashImage);
			break;
		default:
			OnFlashed(null, false);
			break;
		}
	}

	private static void OnFlashed(object sender, bool success)
	{
		(sender as SlammerDevice)?.RemoveCompletedListener(OnFlashed);
		(sender as SlammerDevice2)?.RemoveActiveStateChangedHandler(OnFlashed);
		OperationCompleted?.Invoke(null, success);
	}
}
