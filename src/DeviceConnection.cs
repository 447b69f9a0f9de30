/*
 * Wraps one attached device: the constructor decodes a DeviceArgs string into model family, device
 * type, display path and serial number, and may announce the device to DeviceSession.
 * InitializeAsync later opens the device, picks a driver object by product id and moves the
 * connection into the Bootloader or Firmware state. TryConnect, RunBootloader and OnCompleted then
 * drive the switch between those states and the busy flag. State changes, connection attempts and
 * status updates go out through three static events shared by every instance, and a disconnect
 * disposes the driver so the next InitializeAsync builds a new one.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;

public sealed class DeviceConnection
{
	private DeviceBase device;
	/// <summary>
	/// These three handler lists are static, so a subscriber hears every connection's events, and
	/// the sender argument tells the connections apart.
	/// </summary>
	private static EventHandler<ConnectionState> stateChanged;
	private static EventHandler<ConnectionState> connecting;
	private static EventHandler<ProgressKind> statusChanged;
	private ConnectionState state;
	internal DateTime connectedAt;
	internal DateTime lastActivity;
	internal DateTime disconnectedAt;
	private string rawName;
	public readonly string modelCode;
	/// <summary>
	/// Family codes are 1 for LSS, 2 to 5 for the LSP variants and 0 for an unrecognised LSP model;
	/// other prefixes leave the default.
	/// </summary>
	private int modelFamily;
	private LibSlammer.LSDeviceType deviceType;
	/// <summary>
	/// Holds the product id read from DeviceArgs, or -1; InitializeAsync switches on it to choose
	/// the driver class.
	/// </summary>
	private int pointerWidth;
	private string vendorName;
	private string pathPrefix;
	private string pathSuffix;
	private string devicePath;
	private string serialNumber;
	private string deviceVersion;
	/// <summary>
	/// Set while a connection attempt waits for a completion callback; InitializeAsync reads it to
	/// decide between running now and waiting.
	/// </summary>
	private bool busy;

	public DeviceConnection(string data)
	{
		string code;

		using(var args = new DeviceArgs(data))
		{
			SetRawName(args.GetProduct());
			// The model code must be at least six characters, since both Substring calls below
			// index into it and throw otherwise.
			modelCode 	= args.GetSerialNumber().ToUpperInvariant();
			SetPointerWidth(args != null?args.GetProductId():-1);
			// Vendor name, prefix and suffix all start as the same lowercased path;
			// ReadSerialNumber compares vendor name with prefix later.
			SetVendorName(args.GetPath().ToLowerInvariant());
			SetPathPrefix(args.GetPath().ToLowerInvariant());
			SetPathSuffix(args.GetPath().ToLowerInvariant());
			SetDeviceVersion( "NA");
			code =modelCode.Substring(0, 3);

			switch (code)
			{
				case "LSS":
					SetModelFamily(  1);
					break;

				case "LSP":
					var model = modelCode.Substring(0, 6);

					switch (model)
					{
						case "LSP-8A":
							SetModelFamily( ( 2));
							break;
						case "LSP-40":
						case "LSP-20":
							SetModelFamily( ( 3));
							break;
						case "LSP-1K":
							SetModelFamily( ( 4));
							break;
						case "LSP-RS":
							SetModelFamily( ( 5));
							break;

						default:
							if (model == StringResolver.GetString(-1079744404) || model == StringResolver.GetString(-1079744385))
								SetModelFamily( ( 2));
							else if (model == StringResolver.GetString(-1079744398) || model == StringResolver.GetString(-1079744507) || model == StringResolver.GetString(-1079744488))
								SetModelFamily( ( 3));
							else
								SetModelFamily( ( 0));
							break;
					}
					break;

				default:
					break;
			}

			// Characters 4 and 5 pick the device type independently of the family, so "LSP-8A…"
			// gives family 2 and type LSP_8.
			code = modelCode.Substring(4, 2);

			switch (code)
			{
				case "1R":
					SetDeviceType(LibSlammer.LSDeviceType.LSS_1);
					break;
				case "8A":
					SetDeviceType(LibSlammer.LSDeviceType.LSP_8);
					break;
				case "5R":
					SetDeviceType(LibSlammer.LSDeviceType.LSS_5);
					break;
				case "40":
					SetDeviceType(LibSlammer.LSDeviceType.LSP_40);
					break;
				case "25":
					SetDeviceType(LibSlammer.LSDeviceType.LSS_25);
					break;
				case "20":
					SetDeviceType(LibSlammer.LSDeviceType.LSP_200);
					break;
				case "1K":
					SetDeviceType(LibSlammer.LSDeviceType.LSP_1000);
					break;
				case "RS":
					SetDeviceType(LibSlammer.LSDeviceType.LSP_RS);
					break;
				case "JR":
					SetDeviceType(LibSlammer.LSDeviceType.LSP_JR);
					break;
				case "AD":
					SetDeviceType(LibSlammer.LSDeviceType.LSP_AD);
					break;
				default:
					SetDeviceType(LibSlammer.LSDeviceType.Invalid);
					break;
			}

			// Product ids 32 and 64 and families 1 to 4 take this branch; product id 65 or family
			// 5 takes the next one.
			if (args.GetProductId() == 32 || args.GetProductId() == 64 || (GetModelFamily() > 0 && GetModelFamily() < 5))
			{
				// Builds the family's expected width in parentheses, for example "(64)" for family
				// 3, which is the text replaced in the prefix.
				var s = string.Format("({0})", GetExpectedPointerWidth()).ToLowerInvariant();

				// The prefix is rewritten before ReadSerialNumber runs, so a prefix changed here
				// no longer equals the vendor name and the serial becomes "NA".
				SetPathPrefix(GetPathPrefix().Replace(s, StringResolver.GetString(-1079742505)).ToLowerInvariant());
				SetPathSuffix(GetPathSuffix().Replace(StringResolver.GetString(-1079742505) is var h && h.Length > 0 ? h : s, s).ToLowerInvariant());

				ReadDevicePath(args);
				ReadSerialNumber(args);
				if (args.GetProductId() == 32)
				{
					DeviceSession.SendDeviceConnected(this);
					DeviceSession.SendRequestFirmware(this);
				}

			}
			else if (args.GetProductId() == 65 || GetModelFamily() == 5)
			{
				ReadDevicePath(args);
				ReadSerialNumber(args);
				DeviceSession.SendDeviceConnected(this);
				DeviceSession.SendRequestFirmware(this);
			}

			// Keeps an earlier connection time if one is already set; only the default value is
			// overwritten.
			if (connectedAt == new DateTime())
				connectedAt = DateTime.Now;
		}
	}
	/// <summary>
	/// Lock-free subscribe: the combined list is swapped in only if no other thread changed the
	/// field since it was read, otherwise the loop retries with the newer list; the five methods
	/// below repeat this pattern.
	/// </summary>
	public static void AddStateChanged(EventHandler<ConnectionState> value)
	{
		var current = stateChanged;
		EventHandler<ConnectionState> previous;

		do
		{
			previous = current;
			var combined = (EventHandler<ConnectionState>)Delegate.Combine(previous, value);
			current = System.Threading.Interlocked.CompareExchange(ref stateChanged, combined, previous);
		}
		while(current != previous);
	}
	public static void RemoveStateChanged(EventHandler<ConnectionState> value)
	{
		var current = stateChanged;
		EventHandler<ConnectionState> previous;

		do
		{
			previous = current;
			var combined = (EventHandler<ConnectionState>)Delegate.Remove(previous, value);
			current = System.Threading.Interlocked.CompareExchange(ref stateChanged, combined, previous);
		}
		while(current != previous);
	}
	public static void AddConnecting(EventHandler<ConnectionState> value)
	{
		var current = connecting;
		EventHandler<ConnectionState> previous;

		do
		{
			previous = current;
			var combined = (EventHandler<ConnectionState>)Delegate.Combine(previous, value);
			current = System.Threading.Interlocked.CompareExchange(ref connecting, combined, previous);
		}
		while(current != previous);
	}
	public static void RemoveConnecting(EventHandler<ConnectionState> value)
	{
		var current = connecting;
		EventHandler<ConnectionState> previous;

		do
		{
			previous = current;
			var combined = (EventHandler<ConnectionState>)Delegate.Remove(previous, value);
			current = System.Threading.Interlocked.CompareExchange(ref connecting, combined, previous);
		}
		while(current != previous);
	}
	public static void AddStatusChanged(EventHandler<ProgressKind> value)
	{
		var current = statusChanged;
		EventHandler<ProgressKind> previous;

		do
		{
			previous = current;
			var combined = (EventHandler<ProgressKind>)Delegate.Combine(previous, value);
			current = System.Threading.Interlocked.CompareExchange(ref statusChanged, combined, previous);
		}
		while(current != previous);
	}
	public static void RemoveStatusChanged(EventHandler<ProgressKind> value)
	{
		var current = statusChanged;
		EventHandler<ProgressKind> previous;

		do
		{
			previous = current;
			var combined = (EventHandler<ProgressKind>)Delegate.Remove(previous, value);
			current = System.Threading.Interlocked.CompareExchange(ref statusChanged, combined, previous);
		}
		while(current != previous);
	}
	public ConnectionState GetState()
	{
		return state;
	}
	/// <summary>
	/// Handlers run only on a real change, so setting the same state twice raises the event once.
	/// </summary>
	internal void SetState(ConnectionState value)
	{
		var previous = state;

		state = value;

		if (state != previous)
			stateChanged?.Invoke(this, state);
	}
	public DateTime GetConnectedAt()
	{
		return connectedAt;
	}
	public string GetRawName()
	{
		return rawName;
	}
	private void SetRawName(string value)
	{
		rawName = value;
	}
	public int GetModelFamily()
	{
		return modelFamily;
	}
	protected void SetModelFamily(int value)
	{
		modelFamily = value;
	}
	public LibSlammer.LSDeviceType GetDeviceType()
	{
		return deviceType;
	}
	protected void SetDeviceType(LibSlammer.LSDeviceType value)
	{
		deviceType = value;
	}
	public int GetPointerWidth()
	{
		return pointerWidth;
	}
	protected void SetPointerWidth(int value)
	{
		pointerWidth = value;
	}

	public string GetVendorName()
	{
		return vendorName;
	}
	internal void SetVendorName(string value)
	{
		vendorName = value;
	}
	public string GetPathPrefix()
	{
		return pathPrefix;
	}
	protected void SetPathPrefix(string value)
	{
		pathPrefix = value;
	}
	public string GetPathSuffix()
	{
		return pathSuffix;
	}
	protected void SetPathSuffix(string value)
	{
		pathSuffix = value;
	}
	public string GetDevicePath()
	{
		return devicePath;
	}
	protected void SetDevicePath(string value)
	{
		devicePath = value;
	}
	public string GetSerialNumber()
	{
		return serialNumber;
	}
	protected void SetSerialNumber(string value)
	{
		serialNumber = value;
	}
	public string GetDeviceVersion()
	{
		return deviceVersion;
	}
	protected void SetDeviceVersion(string value)
	{
		deviceVersion = value;
	}
	public bool IsBusy()
	{
		return busy;
	}
	protected void SetBusy(bool value)
	{
		busy = value;
	}

	private string GetModelPrefix()
	{
		switch (GetModelFamily())
		{
			case 1:
				return "LSS-";
			case 2:
				return "LSP-8A";
			case 3:
				return "LSP-40";
			case 4:
				return "LSP-1K";
			case 5:
				return "LSP-RS";
			default:
				return string.Empty;
		}
	}
	/// <summary>
	/// Returns the product id each family is expected to report; 64 for families 2 to 4, -1 when
	/// the family is unknown.
	/// </summary>
	private int GetExpectedPointerWidth()
	{
		switch (GetModelFamily())
		{
			case 1:
				return 33;
			case 2:
				return 64;
			case 3:
				return 64;
			case 4:
				return 64;
			case 5:
				return 65;
			default:
				return -1;
		}
	}
	public DeviceBase GetDevice()
	{
		return device;
	}
	/// <summary>
	/// Re-reads the build path from the live device and announces the device again only if the path
	/// text changed.
	/// </summary>
	public void Refresh()
	{
		if (device == null)
			return;

		var previousPath = GetDevicePath();

		ReadDevicePath(device.fze);

		if (GetDevicePath() != previousPath)
			DeviceSession.SendDeviceConnected(this);
	}
	/// <summary>
	/// Returns true when a restart or wait was started, false when the state or driver type offers
	/// no connection step.
	/// </summary>
	public bool TryConnect()
	{
		if(GetState() == ConnectionState.Firmware)
		{
			var firmware = device as SlammerDevice3;

			if(firmware != null)
			{
				SetBusy(true); 
				firmware.RestartDevice();
				return true;
			}

			var bootloader = device as BootloaderDevice;

			if(bootloader != null)
			{
				SetBusy(true); 
				bootloader.Restart();
				return true;
			}

			var legacy = device as SlammerDevice2;
			
			if(legacy != null)
			{
				SetBusy(true);
				connecting?.Invoke(this, GetState());
				// The legacy driver signals through its active-state event; the handler clears the
				// busy flag once that fires.
				legacy.AddActiveStateChangedHandler((s, flash) =>
				{
					var current = device as SlammerDevice2;

					if(current == null)
						return;

					current.RemoveActiveStateChangedHandler(OnCompleted);

					SetBusy(false);
				});
			
				return true;
			}
		}
		else if(GetState() == ConnectionState.Bootloader)
		{
			// In bootloader state the packet device is not run yet; OnCompleted runs it after its
			// completion callback arrives.
			var pkt = device as SlammerDevice;

			if(pkt != null)
			{
				SetBusy(true);
				connecting?.Invoke(this, GetState());
				pkt.AddCompletedListener(OnCompleted);
				return true;
			}
		}
		
		return false;
	}
	/// <summary>
	/// Always returns true, even when the driver is not a SlammerDevice and nothing is run.
	/// </summary>
	public bool RunBootloader()
	{
		SetBusy(false);
		
		var pkt = device as SlammerDevice;

		if(pkt != null)
		{
			SetState(ConnectionState.Bootloader);
			pkt.Run();
		}

		return true;
	}
	/// <summary>
	/// Unsubscribes itself first so a later completion does not run the device a second time.
	/// </summary>
	private void OnCompleted(object sender, bool success)
	{
		var pkt = device as SlammerDevice;

		if(pkt == null)
			return;

		pkt.RemoveCompletedListener(OnCompleted);

		SetBusy(false);

		SetState(ConnectionState.Bootloader);

		pkt.Run();
	}
	private void ReadDevicePath(DeviceArgs args)
	{
		try
		{
			var buildDate = args.GetField(4);
			var buildTime = args.GetField(5);

			// A date field shorter than ten characters throws here and lands in the catch, leaving
			// the path as "NA".
			if (buildDate.Substring(0, 10) == "not loaded")
				SetDevicePath( GetModelPrefix() + StringResolver.GetString(-1079742560) );
			else
				SetDevicePath(GetModelPrefix() + " " + buildDate.Replace(' ', '-') + " " +buildTime.Replace(':', '-'));
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);

				SetDevicePath( "NA");
		}
	}
	private void ReadSerialNumber(DeviceArgs args)
	{
		// Vendor name and prefix start equal, so a serial is read only while the prefix rewrite
		// left the prefix unchanged.
		if (GetVendorName() != GetPathPrefix())
		{
				SetSerialNumber( "NA");
			return;
		}

		try
		{
			var digits = args.GetField(6);

			var value = 0;

			// The last character becomes bit 0, and each character whose code is zero gives a 0
			// bit, any other a 1; three nonzero characters give 7, printed as "0007".
			for (var i = digits.Length - 1; i >= 0; i--)
				value |= (digits[i] == 0?0:1) << (digits.Length - i - 1);

				SetSerialNumber( value.ToString("x4") );
		}
		catch (Exception ex)
		{
				SetSerialNumber( "NA");
			Logger.IgnoreException(ex);
		}
	}
	internal async Task InitializeAsync()
	{
		try
		{
			if(device == null)
			{
				// The vendor name holds the lowercased path, so it is used here to reopen the
				// device.
				var pkt = new DeviceArgs(GetVendorName());

				SetRawName(pkt.GetProduct());
				SetPointerWidth(pkt != null?pkt.GetProductId():-1);

				pkt.SendControl(33, 34, 1, 1);

				// Product id 33 and any id not listed leave device null, and the method returns
				// after recording activity.
				switch (GetPointerWidth())
				{
					case 32:
						ReadDevicePath(pkt);
						ReadSerialNumber(pkt);
						device = new SlammerDevice(pkt);
						break;
					case 34:
						device = new StatusReporter(pkt);
						break;
					case 35:
						device = new BootloaderDevice(pkt);
						break;
					case 33:
						break;
					case 64:
						ReadDevicePath(pkt);
						device = new SlammerDevice3(pkt);
						break;
					case 65:
						ReadDevicePath(pkt);
						device = new SlammerDevice2(pkt);
						break;
				}
				lastActivity = DateTime.Now;

				if (device == null)
					return;

				// The disconnect handler disposes and clears the driver, so the next call goes
				// back through the branch above.
				device.AddDisconnectedHandler(OnDisconnected);
			}

			var lsb = device as SlammerDevice;

			if(lsb != null)
			{
				if(!IsBusy())
				{
					SetState(ConnectionState.Bootloader);

					// Runs only when the device's build date is equal to or newer than the
					// reference; a parse failure returns -2 and the device is not run.
					if(CompareBuildDates(StringResolver.GetString(-1079744331).PadLeft(20), GetDevicePath()) >= 0)
						lsb.Run();

					return;
				}

				// When busy, the attempt already started is waited for and OnCompleted runs the
				// device.
				connecting?.Invoke(this, GetState());

				lsb.AddCompletedListener(OnCompleted);

				return;
			}
			
			var pkt2 = device as SlammerDevice3;

			if(pkt2 != null)
			{
				SetState(ConnectionState.Firmware);
					// The name is read on a worker thread, and the Firmware state is already set
					// before the await returns.
					SetDeviceVersion(await Task.Run(pkt2.ReadNameAsync));

				pkt2.AddStatusChangedHandler(OnDeviceStatusChanged);
				pkt2.AddTemperatureChangedHandler(OnDeviceStatusChanged);

				return;
			}

			var pkt3 = device as SlammerDevice2;

			if(pkt3 != null)
			{
				SetState(ConnectionState.Firmware);
					SetDeviceVersion(await Task.Run(pkt3.GetDeviceNameAsync) );

				return;
			}

			var pkt4 = device as BootloaderDevice;
			
			if(pkt4 != null)
			{
				SetState(ConnectionState.Firmware);
				return;
			}
		}
		catch (Exception ex)
		{
			// Walks to the innermost exception so the log holds the root error text rather than a
			// wrapper.
			var inner = ex;

			while(inner.InnerException != null)
				inner = inner.InnerException;

			Logger.LogError(inner.ToString(), string.Empty);
			Logger.IgnoreException(ex);
		}
	}
	/// <summary>
	/// The integer value is dropped; subscribers get only an Update signal with the original
	/// sender.
	/// </summary>
	private void OnDeviceStatusChanged(object sender, int value)
	{
		statusChanged?.Invoke(sender, ProgressKind.Update);
	}
	private void OnDisconnected(object sender, EventArgs e)
	{
		disconnectedAt = DateTime.Now;

		device.Dispose();
		device = null;

		SetState(ConnectionState.Disconnected);
	}
	/// <summary>
	/// Returns -1 when the first date is newer, 1 when older, 0 when equal, and -2 when either
	/// string fails to parse.
	/// </summary>
	private int CompareBuildDates(string current, string other)
	{
		if(TryParseBuildDate(current, out DateTime currentDate) && TryParseBuildDate(other, out DateTime otherDate))
		{
			if(currentDate == otherDate)
				return 0;

			if(currentDate > otherDate)
				return -1;

			if(currentDate < otherDate)
				return 1;
		}
		else
			Logger.LogError("Unable to parse bootloader build date from firmware. ", string.Empty);

		return -2;
	}
	private bool TryParseBuildDate(string text, out DateTime date)
	{
		var length 		= 20;
		// Takes the last 20 characters, for example an 11-character date, a space and an
		// 8-character time; text shorter than 20 throws, which reaches InitializeAsync's catch.
		var parts 	= text.Substring(text.Length - length, length).Split(new string[] { " " }, StringSplitOptions.None);

		return DateTime.TryParse(parts[0].Replace('-', ' ') + " " + parts[1].Replace('-', ':'), out date);
	}
}
