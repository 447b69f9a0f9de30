using System;
using System.Threading.Tasks;
using LibSlammer;
using UnitsNet;

/// <summary>
/// The load instrument of USB id 64 (the LSP models). It takes the settings of a Transient test
/// (SetLink), a PulseTrain test (SetStatusReport) or an Impedance test (SetMeasurements), runs one
/// shot of that kind on each SetOperationMode, sends the shot's capture back (ConfigChanged), and
/// then EngineStage.Started when it is ready for the next one. Its framing is SlammerDevice2's:
/// [u16 length][u8 command][payload] to the device, [u32 length][u8 ResponseType][payload] from
/// it, little-endian; currents go as f32 amperes, times as f32 microseconds.
/// </summary>
public sealed class SlammerDevice3 : DeviceBase
{
	public static readonly Duration ShortDuration = Duration.FromMicroseconds(10);
	public static readonly Duration MediumDuration = Duration.FromMilliseconds(2.4);
	public static readonly Duration LongDuration = Duration.FromMicroseconds(10);
	public static readonly Duration PulseDuration = Duration.FromSeconds(10);
	public static readonly Duration ReferenceDuration = Duration.FromMicroseconds(80);

	/// <summary>
	/// A capture's time between samples in microseconds at a time scale of 1/1, and its ADC codes
	/// (mid-scale is zero, see DeviceCalibrator).
	/// </summary>
	private const float SampleInterval = 0.1f;
	private const float FullScale = 65535f;

	private event EventHandler<int> statusChanged;
	private event EventHandler<int> temperatureChanged;
	private event EventHandler<ActionRequest> configChanged;
	private event EventHandler<DeviceFlags> flagsChanged;

	public event EventHandler<(EngineStage, int)> ChannelValueChanged;

	private string name;
	private byte scaleFactor = 1;
	private int revision;
	private int status;
	private int temperature;
	private DeviceFlags flags;
	private double voltage;
	private double current;
	private bool testActive;
	private byte? defaultRail;
	private int pollTick;

	public SlammerDevice3(DeviceArgs args) : base(args, 4)
	{
		// The device answers INIT with its Status and then its DeviceInfo.
		WriteClassBytes<byte>(CommandCode.INIT, DeviceRegistry.IsFirstConnection ? (byte)1 : (byte)0);
	}

	#region Device limits

	/// <summary>
	/// The current one module of the type can draw.
	/// </summary>
	public static ElectricCurrent GetMaxCurrentForDevice(LSDeviceType type)
	{
		switch (type)
		{
			case LSDeviceType.LSP_8:
				return ElectricCurrent.FromAmperes(8);
			case LSDeviceType.LSP_40:
				return ElectricCurrent.FromAmperes(40);
			case LSDeviceType.LSP_200:
				return ElectricCurrent.FromAmperes(200);
			case LSDeviceType.LSP_1000:
				return ElectricCurrent.FromAmperes(1000);
			case LSDeviceType.LSP_RS:
				return ElectricCurrent.FromAmperes(100);
			case LSDeviceType.LSP_JR:
				return ElectricCurrent.FromAmperes(20);
			default:
				return ElectricCurrent.FromAmperes(500);
		}
	}

	/// <summary>
	/// The lowest current of a module's range: 1 % of its maximum.
	/// </summary>
	public static ElectricCurrent GetCurrentLimitForDevice(LSDeviceType type) => GetMaxCurrentForDevice(type) / 100d;

	/// <summary>
	/// The highest current of a module's range.
	/// </summary>
	public static ElectricCurrent GetCurrentStepForDevice(LSDeviceType type) => GetMaxCurrentForDevice(type);

	/// <summary>
	/// The fastest edge the type can draw: 200 ns, slower for the 200 A and 1000 A models.
	/// </summary>
	public static Duration GetDurationForDevice(LSDeviceType type)
	{
		switch (type)
		{
			case LSDeviceType.LSP_200:
				return Duration.FromNanoseconds(400);
			case LSDeviceType.LSP_1000:
				return Duration.FromNanoseconds(1000);
			default:
				return Duration.FromNanoseconds(200);
		}
	}

	/// <summary>
	/// The edge time the device sets for a wanted one: within GetDurationForDevice and
	/// ReferenceDuration, in steps of 20 ns.
	/// </summary>
	public static Duration ClampDuration(LSDeviceType type, Duration duration)
	{
		double nanoseconds = Math.Max(GetDurationForDevice(type).Nanoseconds, Math.Min(duration.Nanoseconds, ReferenceDuration.Nanoseconds));
		return Duration.FromNanoseconds(Math.Round(nanoseconds / 20) * 20);
	}

	#endregion

	public void AddStatusChangedHandler(EventHandler<int> handler)
	{
		statusChanged += handler;
	}

	public void RemoveStatusChangedHandler(EventHandler<int> handler)
	{
		statusChanged -= handler;
	}

	public void AddTemperatureChangedHandler(EventHandler<int> handler)
	{
		temperatureChanged += handler;
	}

	public void RemoveTemperatureChangedHandler(EventHandler<int> handler)
	{
		temperatureChanged -= handler;
	}

	public void AddConfigChangedHandler(EventHandler<ActionRequest> handler)
	{
		configChanged += handler;
	}

	public void RemoveConfigChangedHandler(EventHandler<ActionRequest> handler)
	{
		configChanged -= handler;
	}

	public void AddFlagsChangedHandler(EventHandler<DeviceFlags> handler)
	{
		flagsChanged += handler;
	}

	public void RemoveFlagsChangedHandler(EventHandler<DeviceFlags> handler)
	{
		flagsChanged -= handler;
	}

	/// <summary>
	/// The number of modules working in parallel; the current ranges scale with it.
	/// </summary>
	public byte GetScaleFactor() => scaleFactor;

	/// <summary>
	/// The firmware revision.
	/// </summary>
	public int GetRevision() => revision;

	public bool IsRevisionAfterCutoffA() => revision >= 2;

	/// <summary>
	/// The voltage the device last measured, in volts.
	/// </summary>
	public double ReadValue() => voltage;

	public Power ReadPower() => Power.FromWatts(voltage * current);

	/// <summary>
	/// The power the load last drew, in watts: zero once it is off.
	/// </summary>
	public double GetPowerLimit() => (double)ReadPower().Watts;

	public bool IsTestActive() => testActive;

	/// <summary>
	/// The firmware's name, once the DeviceInfo sent after INIT has come (about five seconds at
	/// most); null when it has not.
	/// </summary>
	public async Task<string> ReadNameAsync()
	{
		for (int attempts = 0; name == null && attempts < 1000; attempts++)
			await Task.Delay(5);
		return name;
	}

	/// <summary>
	/// Restarts the device into its bootloader (USB id 32).
	/// </summary>
	public void RestartDevice()
	{
		WriteClassBytes(CommandCode.RESTART);
	}

	/// <summary>
	/// The rail the next shots load (LSP_JR); 255 releases it.
	/// </summary>
	public byte? DefaultRail
	{
		get => defaultRail;
		set
		{
			defaultRail = value;
			if (value == null)
				return;
			using (BinaryPacketWriter writer = CreateCommand(CommandCode.SET_RAIL))
			{
				writer.WriteByte(128);
				writer.WriteByte(value.Value);
				WriteClassBytes(writer);
			}
		}
	}

	/// <summary>
	/// Transient: baseline, step, on time, off time and edge time (clamped for the device).
	/// </summary>
	public void SetLink(SweepController settings)
	{
		using (BinaryPacketWriter writer = CreateCommand(CommandCode.SET_TRANSIENT))
		{
			writer.WriteSingle((float)settings.GetCurrentValue().Amperes);
			writer.WriteSingle((float)settings.CalculateCurrentStep().Amperes);
			writer.WriteSingle((float)settings.GetDelayValue().Microseconds);
			writer.WriteSingle((float)settings.GetHoldValue().Microseconds);
			writer.WriteSingle((float)ClampDuration(GetDeviceType(), settings.CalculateDurationStep()).Microseconds);
			WriteClassBytes(writer);
		}
	}

	/// <summary>
	/// PulseTrain: offset (the high current), amplitude (the low current), frequency, duty cycle as
	/// a fraction, and the train's duration.
	/// </summary>
	public void SetStatusReport(SweepSettings2 settings)
	{
		using (BinaryPacketWriter writer = CreateCommand(CommandCode.SET_PULSE_TRAIN))
		{
			writer.WriteSingle((float)settings.ReadHighCurrent().Amperes);
			writer.WriteSingle((float)settings.ReadLowCurrent().Amperes);
			writer.WriteSingle((float)settings.NextFrequency().Hertz);
			writer.WriteSingle((float)settings.NextRatio().DecimalFractions);
			writer.WriteSingle((float)settings.GetDurationSetting().GetValue().Microseconds);
			WriteClassBytes(writer);
		}
	}

	/// <summary>
	/// Impedance: amplitude of the sine, peak to peak (the low current), its offset (the high current)
	/// and its frequency.
	/// </summary>
	public void SetMeasurements(SweepChannel settings)
	{
		using (BinaryPacketWriter writer = CreateCommand(CommandCode.SET_IMPEDANCE))
		{
			writer.WriteSingle((float)settings.GetLowCurrent().GetValue().Amperes);
			writer.WriteSingle((float)settings.GetHighCurrent().GetValue().Amperes);
			writer.WriteSingle((float)settings.GetCurrentFrequency().Hertz);
			WriteClassBytes(writer);
		}
	}

	/// <summary>
	/// Actual and Predefined run a transient shot, Sweep a pulse train, SteadyState an impedance
	/// capture; None and Idle stop. False while the device is locked.
	/// </summary>
	public bool SetOperationMode(OperationMode mode)
	{
		if (status == (int)DeviceStatus.Locked)
			return false;
		WriteClassBytes<byte>(CommandCode.SET_OPERATION_MODE, (byte)mode);
		return true;
	}

	/// <summary>
	/// AC-couples the voltage sense, for impedance captures.
	/// </summary>
	public void SetVsnsCoupling(bool coupled)
	{
		WriteClassBytes<byte>(CommandCode.SET_VSNS_COUPLING, coupled ? (byte)1 : (byte)0);
	}

	public void SetMinChannel(int channel)
	{
		WriteClassBytes<byte>(CommandCode.SET_MIN_CHANNEL, (byte)channel);
	}

	/// <summary>
	/// Tells the device a run starts (active) or ends (released).
	/// </summary>
	public void SendTestState(bool active, bool released)
	{
		testActive = active;
		using (BinaryPacketWriter writer = CreateCommand(CommandCode.SET_TEST_STATE))
		{
			writer.WriteBool(active);
			writer.WriteBool(released);
			WriteClassBytes(writer);
		}
	}

	/// <summary>
	/// Asks for the voltage and current once a second, once the device has said who it is.
	/// </summary>
	internal override void OnPollTimer()
	{
		if (name == null || (uint)(Environment.TickCount - pollTick) < 1000u)
			return;
		pollTick = Environment.TickCount;
		WriteClassBytes(CommandCode.REQUEST_DIAGNOSTIC_INFO);
	}

	internal override void HandleMessage(object sender, Message2 message)
	{
		BinaryStreamReader reader = message.GetReader();

		switch ((ResponseType)reader.ReadByte2())
		{
			case ResponseType.DeviceInfo:
				// i32 LSDeviceType, u8 modules, u16 revision, the firmware's name (u16 length,
				// one byte per character).
				SetDeviceType((LSDeviceType)reader.ReadInt32());
				scaleFactor = reader.ReadByte2();
				revision = reader.ReadUInt16();
				name = reader.ReadPrefixedString();
				break;
			case ResponseType.Voltage:
				// f32 volts, f32 amperes.
				voltage = reader.ReadSingle();
				current = reader.ReadSingle();
				break;
			case ResponseType.Status:
				// i32 DeviceStatus, i32 temperature in degrees Celsius, u32 DeviceFlags; each
				// raises its event when it changes.
				int previousStatus = status;
				int previousTemperature = temperature;
				DeviceFlags previousFlags = flags;
				status = reader.ReadInt32();
				temperature = reader.ReadInt32();
				flags = (DeviceFlags)reader.ReadUInt32();
				if (status != previousStatus)
					statusChanged?.Invoke(this, status);
				if (temperature != previousTemperature)
					temperatureChanged?.Invoke(this, temperature);
				if (flags != previousFlags)
					flagsChanged?.Invoke(this, flags);
				break;
			case ResponseType.Waveform:
				configChanged?.Invoke(this, ReadCapture(reader));
				break;
			case ResponseType.Stage:
				// i32 EngineStage, i32 the shots run since the mode was set.
				ChannelValueChanged?.Invoke(this, ((EngineStage)reader.ReadInt32(), reader.ReadInt32()));
				break;
		}
	}

	/// <summary>
	/// A capture: SlammerDevice2's waveform header (i32 coupling, i32 sequence, u8 trigger channel,
	/// u16 trigger level, i32 tag, i16/i16 time scale, which multiplies the 0.1 µs sample interval),
	/// then u8 channels, i32 samples per channel, and the samples channel after channel (current,
	/// then voltage), one u16 ADC code each. The tag is the capture's OperationMode; an impedance
	/// capture keeps voltage first, the order its views read.
	/// </summary>
	private ActionRequest ReadCapture(BinaryStreamReader reader)
	{
		ActionRequest capture = new ActionRequest(new FrameSettings { FullScale = FullScale })
		{
			Coupling = (Coupling)reader.ReadInt32(),
			Sequence = reader.ReadInt32()
		};
		capture.SetTriggerChannel(reader.ReadByte2());
		capture.SetTriggerLevel(reader.ReadUInt16());
		capture.Tag = reader.ReadInt32();
		capture.TimeScale = new Fractional.Fractional(reader.ReadInt16(), reader.ReadInt16());
		capture.Settings.SampleInterval = SampleInterval * capture.TimeScale.Numerator / capture.TimeScale.Denominator;
		capture.DeviceType = GetDeviceType();
		capture.Samples = new ushort[reader.ReadByte2()][];
		capture.Settings.ChannelCount = capture.Samples.Length;
		int count = reader.ReadInt32();
		for (int channel = 0; channel < capture.Samples.Length; channel++)
		{
			capture.Samples[channel] = new ushort[count];
			for (int i = 0; i < count; i++)
				capture.Samples[channel][i] = reader.ReadUInt16();
		}
		if (capture.Tag == (int)OperationMode.SteadyState)
			Array.Reverse(capture.Samples);
		return capture;
	}

	[Flags]
	public enum DeviceFlags : uint
	{
		PARALLEL_FAULT = 1
	}

	public enum EngineStage
	{
		Started = 1
	}

	/// <summary>
	/// Codes below 16 are SlammerDevice2's, kept where the command is the same.
	/// </summary>
	internal enum CommandCode
	{
		INIT = 1,
		REQUEST_DIAGNOSTIC_INFO = 3,
		SET_VSNS_COUPLING = 6,
		SET_RAIL = 10,
		SET_TRANSIENT = 16,
		SET_PULSE_TRAIN = 17,
		SET_IMPEDANCE = 18,
		SET_OPERATION_MODE = 19,
		SET_TEST_STATE = 20,
		SET_MIN_CHANNEL = 21,
		RESTART = 22
	}
}
