/*
 * Drives a load-slammer device over a message link by keeping a cache of its state, parsing its
 * replies and sending it commands. The constructor sets up frame settings, identity and a default
 * step pattern, then sends INIT. HandleMessage reads a leading response byte, updates the cached
 * fields and raises the private events, which callers reach through the Add/Remove methods.
 * Several exchanges are handshakes driven by device replies: rail telemetry is fetched one rail at
 * a time, and calibration data and firmware are sent in chunks as Setting replies arrive. The poll
 * timer requests diagnostics at most once per second, and only while pollDiagnostics is set.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using UnitsNet;

/// <summary>
/// Device for communicating with a load slammer
/// </summary>
public sealed partial class SlammerDevice2 : DeviceBase, IDeviceCapabilities, IDeviceStatus, IPowerSensor, CurrentProvider
{
    #region Statics and Constants

    /// <summary>
    /// Waveform handling interleaves three raw channels into each output array: output index i
    /// takes raw channel PrimaryChannelMap[i % 3] at position i / 3. For example, i = 4 reads raw
    /// channel 3, sample 1.
    /// </summary>
    private static readonly byte[] PrimaryChannelMap = new byte[] { 0, 3, 4 };
    /// <summary>
    /// Feeds Samples[1] in the same way. Together with the primary map, it uses each of the six raw
    /// channels 0–5 exactly once.
    /// </summary>
    private static readonly byte[] SecondaryChannelMap = new byte[] { 1, 2, 5 };

    public static readonly Frequency BaseFrequency = Frequency.FromHertz(120000000);
    /// <summary>
    /// 120 MHz divided by 8 gives 15 MHz.
    /// </summary>
    public static readonly Frequency ScaledFrequency = BaseFrequency / 8d;

    /// <summary>
    /// These values are parsed once, during type initialization, with the invariant culture so that
    /// the parse does not depend on the machine's decimal separator. A string that fails to parse
    /// makes the type fail to initialize.
    /// </summary>
    public static readonly Duration ShortDuration = Duration.Parse(UnitConstants.ShortDuration(), CultureInfo.InvariantCulture);
    public static readonly Duration MediumDuration = Duration.Parse(UnitConstants.MediumDuration(), CultureInfo.InvariantCulture);
    public static readonly Duration LongDuration = Duration.Parse(UnitConstants.LongDuration(), CultureInfo.InvariantCulture);
    public static readonly Duration ExtraLongDuration = Duration.Parse(UnitConstants.ExtraLongDuration(), CultureInfo.InvariantCulture);
    public static readonly Duration PulseDuration = Duration.Parse(UnitConstants.PulseDuration(), CultureInfo.InvariantCulture);
    public static readonly Duration RecoveryDuration = Duration.Parse(UnitConstants.RecoveryDuration(), CultureInfo.InvariantCulture);
    public static readonly ElectricCurrent LowCurrent = ElectricCurrent.Parse(UnitConstants.LowCurrent(), CultureInfo.InvariantCulture);
    public static readonly ElectricCurrent MidCurrent = ElectricCurrent.Parse(UnitConstants.MidCurrent(), CultureInfo.InvariantCulture);
    public static readonly ElectricCurrent HighCurrent = ElectricCurrent.Parse(UnitConstants.HighCurrent(), CultureInfo.InvariantCulture);

    #endregion
    #region Fields and Properties

    /// <summary>
    /// These events are private and are subscribed only through the Add/Remove and
    /// Subscribe/Unsubscribe methods below.
    /// </summary>
    private event EventHandler<bool> activeStateChanged;
    private event EventHandler<ChangeArgs[]> railsChanged;
    private event EventHandler<ActionRequest> waveformReady;
    private event EventHandler<DeviceStatus> statusChanged;
    private event EventHandler<EventArgs> changed;

    /// <summary>
    /// Raised after every Setting reply, including settings the inner switch does not handle. It
    /// carries the setting id and the raw integer value.
    /// </summary>
    public event EventHandler<(SettingId, int)> SettingWritten;

    /// <summary>
    /// Set true only at the end of the constructor. Until then, OnPollTimer does nothing.
    /// </summary>
    internal bool IsReady;
    /// <summary>
    /// Serialized calibration model built by LoadCalibration. Chunks of it are streamed from
    /// calibrationOffset onward while it is non-null.
    /// </summary>
    private byte[] calibrationData;
    /// <summary>
    /// CRC-16 of calibrationData, recomputed each time LoadCalibration runs.
    /// </summary>
    private uint calibrationCrc;
    /// <summary>
    /// Index of the next calibration byte to send. LoadCalibration resets it to 0, and each chunk
    /// advances it by up to 128.
    /// </summary>
    private int calibrationOffset;
    /// <summary>
    /// Together with diagnosticsRequestTick, throttles RequestDiagnosticsThrottled to one request
    /// per 1000 ms.
    /// </summary>
    private bool diagnosticsRequested;
    private uint diagnosticsRequestTick;
    /// <summary>
    /// Sent as the first byte of every SET_RAIL command.
    /// </summary>
    public byte RailId = 128;
    private string deviceName;
    private float sampleOffset;
    private float sampleGain;
    private float levelOne;
    /// <summary>
    /// Defaults to 2. The DeviceInfo reply also resets it to 2 when the device reports NaN, and it
    /// becomes the pattern's gain.
    /// </summary>
    private float levelTwo = 2f;
    private float levelThree;
    /// <summary>
    /// Used when a DeviceInfo reply has fewer than 4 bytes left for the interval. The constructor
    /// also copies it into the frame settings.
    /// </summary>
    private float sampleInterval = 2.5f;
    private Power power = Power.Zero;
    private bool outputEnabled;
    private int measurementMode;
    private int triggerMode;
    private int resultIndex;
    private double measuredVoltage;
    /// <summary>
    /// Follows the Voltage reply's first value only while the run mode is the default and that
    /// value exceeds 0.4.
    /// </summary>
    private double voltageLimit = 2d;
    private double currentLimit;
    public Descriptor2 CellInfoData = new Descriptor2();
    /// <summary>
    /// Empty until a Rails reply arrives, so GetRailCurrent returns -1 for every rail before then.
    /// </summary>
    public ChangeArgs[] Rails = new ChangeArgs[0];
    private FrameSettings config;
    private ActionRequest currentWaveform;
    private bool isLocked;
    private double maxCurrentA;
    private double maxCurrentB;
    /// <summary>
    /// Bits 0–3 of a Channels reply's mask choose which of these four entries are re-read.
    /// </summary>
    public Channel[] Channels = new Channel[] { new Channel(), new Channel(), new Channel(), new Channel() };
    private OperationMode runMode;
    private int patternIndex;
    /// <summary>
    /// Starts at 255, so a call to ApplyRailSetting(255) before any other rail change sends
    /// nothing.
    /// </summary>
    private byte railSetting = 255;
    /// <summary>
    /// maxDuration, timeoutDuration and slamCurrent, with patternIndex, make up the SLAM command's
    /// payload in StartSlam.
    /// </summary>
    private Duration maxDuration;
    private Duration timeoutDuration;
    private ElectricCurrent slamCurrent;
    private StepSequenceBuilder pattern;

    #endregion

    public SlammerDevice2(DeviceArgs args) : base(args, 4)
    {
        // The config must exist before the initial ActionRequest is built from GetConfig().
        FrameSettings settings = new FrameSettings();
        settings.ChannelCount = 5;
        settings.SampleInterval = GetSampleInterval();
        settings.FullScale = 4095f;
        SetConfig(settings);
        SetCurrentWaveform(new ActionRequest(GetConfig()));
        SetDeviceSignatureDateOut(args.GetSignatureField(4));
        SetDeviceSignatureTimeOut(args.GetSignatureField(5));

        // Joins the date and time signature fields with a separator and parses them into
        // deviceClock. If the parse fails, TryParse leaves deviceClock at default(DateTime).
        DateTime.TryParse(GetDeviceSignatureDateOut() + StringResolver.GetString(-1079765232) + GetDeviceSignatureTimeOut(), out deviceClock);

        // The name uses the time field with colons replaced by hyphens, so "10:20:30" becomes
        // "10-20-30", and the date field with spaces replaced by hyphens.
        SetName(StringResolver.GetString(-1079742713) + GetDeviceSignatureDateOut().Replace(' ', '-') + StringResolver.GetString(-1079766584) + GetDeviceSignatureTimeOut().Replace(':', '-'));

        LibSlammer.LSDeviceType deviceType;
        // Only characters 4–5 of the type signature are checked, and a signature shorter than 6
        // characters makes Substring throw. Any other type becomes Invalid, and StartCalibration
        // later rejects Invalid with an exception.
        if (GetDeviceSignatureTypeOut().Substring(4, 2).StartsWith(StringResolver.GetString(-1079744463)))
        {
            deviceType = LibSlammer.LSDeviceType.LSP_AD;
        }
        else
        {
            deviceType = LibSlammer.LSDeviceType.Invalid;
        }
        SetDeviceType(deviceType);

        // Replaces the four Channel objects created by the field initializer with fresh ones.
        for (int i = 0; i < Channels.Length; i++)
        {
            Channels[i] = new Channel();
        }

        // Seeded with levelTwo as it stands at construction, which is 2 unless changed. A later
        // DeviceInfo reply updates the gain through UpdateGain.
        SetPattern(new StepSequenceBuilder(GetLevelTwo()));

        // INIT carries 1 when DeviceRegistry reports a first connection and 0 otherwise.
        WriteClassBytes<byte>(CommandCode.INIT, DeviceRegistry.IsFirstConnection ? (byte)1 : (byte)0);

        // Diagnostics polling stays off until a Completed or Aborted status turns it on.
        pollDiagnostics = false;
        IsReady = true;
    }

    /// <summary>
    /// Each Add/Remove pair only combines or removes the handler on the matching private event.
    /// </summary>
    public void AddActiveStateChangedHandler(EventHandler<bool> handler)
    {
        activeStateChanged += handler;
    }

    public void RemoveActiveStateChangedHandler(EventHandler<bool> handler)
    {
        activeStateChanged -= handler;
    }

    public void AddRailsChangedHandler(EventHandler<ChangeArgs[]> handler)
    {
        railsChanged += handler;
    }

    public void RemoveRailsChangedHandler(EventHandler<ChangeArgs[]> handler)
    {
        railsChanged -= handler;
    }

    public void AddWaveformReadyHandler(EventHandler<ActionRequest> handler)
    {
        waveformReady += handler;
    }

    public void RemoveWaveformReadyHandler(EventHandler<ActionRequest> handler)
    {
        waveformReady -= handler;
    }

    public void AddStatusChangedHandler(EventHandler<DeviceStatus> handler)
    {
        statusChanged += handler;
    }

    public void RemoveStatusChangedHandler(EventHandler<DeviceStatus> handler)
    {
        statusChanged -= handler;
    }

    public void SubscribeChanged(EventHandler<EventArgs> handler)
    {
        changed += handler;
    }

    public void UnsubscribeChanged(EventHandler<EventArgs> handler)
    {
        changed -= handler;
    }

    public string GetDeviceName() => deviceName;
    public void SetDeviceName(string value) { deviceName = value; }

    public float GetSampleOffset() => sampleOffset;
    public void SetSampleOffset(float value) { sampleOffset = value; }

    public float GetSampleGain() => sampleGain;
    public void SetSampleGain(float value) { sampleGain = value; }

    public float GetLevelOne() => levelOne;
    public void SetLevelOne(float value) { levelOne = value; }

    public float GetLevelTwo() => levelTwo;
    public void SetLevelTwo(float value) { levelTwo = value; }

    public float GetLevelThree() => levelThree;
    public void SetLevelThree(float value) { levelThree = value; }

    public float GetSampleInterval() => sampleInterval;
    public void SetSampleInterval(float value) { sampleInterval = value; }

    /// <summary>
    /// Set from a float in DeviceInfo replies and from an integer in Power replies.
    /// </summary>
    public Power ReadPower() => power;
    private void SetPower(Power value) { power = value; }

    public bool GetOutputEnabled() => outputEnabled;
    private void SetOutputEnabled(bool value) { outputEnabled = value; }

    public int GetMeasurementMode() => measurementMode;
    protected void SetMeasurementMode(int value) { measurementMode = value; }

    public int GetTriggerMode() => triggerMode;
    protected void SetTriggerMode(int value) { triggerMode = value; }

    public int GetResultIndex() => resultIndex;
    protected void SetResultIndex(int value) { resultIndex = value; }

    public double GetMeasuredVoltage() => measuredVoltage;
    protected void SetMeasuredVoltage(double value) { measuredVoltage = value; }

    public double GetVoltageLimit() => voltageLimit;
    protected void SetVoltageLimit(double value) { voltageLimit = value; }

    /// <summary>
    /// Returns currentLimit, which comes from the first float of a Voltage reply.
    /// </summary>
    public double ReadValue() => currentLimit;
    protected void SetCurrentLimit(double value) { currentLimit = value; }

    /// <summary>
    /// Packs kind into the upper 16 bits and ORs in tag. For example, kind 2 and tag 5 give
    /// 0x20005, which is 131077.
    /// </summary>
    public int GetCellInfoCode() => CellInfoData.kind << 16 | CellInfoData.tag;

    public FrameSettings GetConfig() => config;
    /// <summary>
    /// The explicit interface members here and below forward to the public accessors or to the
    /// static constants.
    /// </summary>
    FrameSettings IDeviceCapabilities.GetFrameSettings() => GetConfig();
    private void SetConfig(FrameSettings value) { config = value; }

    public ActionRequest GetCurrentWaveform() => currentWaveform;
    private void SetCurrentWaveform(ActionRequest value) { currentWaveform = value; }

    public bool IsLocked2() => isLocked;
    bool IDeviceCapabilities.IsLocked() => IsLocked2();
    private void SetLocked(bool value) { isLocked = value; }

    public double GetMaxCurrentA() => maxCurrentA;
    protected void SetMaxCurrentA(double value) { maxCurrentA = value; }

    public double GetMaxCurrentB() => maxCurrentB;
    protected void SetMaxCurrentB(double value) { maxCurrentB = value; }

    public OperationMode GetRunMode() => runMode;
    protected void SetRunMode(OperationMode value) { runMode = value; }

    public int GetPatternIndex() => patternIndex;
    public void SetPatternIndex(int value) { patternIndex = value; }

    public byte GetRailSetting() => railSetting;
    private void SetRailSetting(byte value) { railSetting = value; }

    public Duration GetMaxDuration() => maxDuration;
    public void SetMaxDuration(Duration value) { maxDuration = value; }

    public Duration GetTimeoutDuration() => timeoutDuration;
    public void SetTimeoutDuration(Duration value) { timeoutDuration = value; }

    public ElectricCurrent GetSlamCurrent() => slamCurrent;
    public void SetSlamCurrent(ElectricCurrent value) { slamCurrent = value; }

    public StepSequenceBuilder GetPattern() => pattern;
    protected void SetPattern(StepSequenceBuilder value) { pattern = value; }

    /// <summary>
    /// These capability answers are fixed for this device type.
    /// </summary>
    bool IDeviceCapabilities.HasRailControl() => true;
    bool IDeviceCapabilities.HasCellInfo() => true;
    bool IDeviceCapabilities.HasPatternMemory() => true;
    bool IDeviceCapabilities.HasCalibration() => true;
    bool IDeviceCapabilities.HasTriggerInput() => false;

    public bool IsRecording() => false;
    public bool IsStreaming() => false;
    /// <summary>
    /// Counts as active for any mode other than the enum's default value.
    /// </summary>
    public bool IsRunModeActive() => GetRunMode() != default(OperationMode);

    float IDeviceCapabilities.GetBaseFrequencyHertz() => (float)BaseFrequency.Hertz;

    /// <summary>
    /// Matches the 8192 samples per raw channel read in Waveform replies.
    /// </summary>
    int IDeviceCapabilities.GetPatternCellCount() => 8192;

    /// <summary>
    /// Always throws; this device has no such value.
    /// </summary>
    double IDeviceCapabilities.GetUnsupportedValue()
    {
        throw new NotImplementedException(StringResolver.GetString(-1079742857));
    }

    /// <summary>
    /// These defaults are parsed again from UnitConstants on every call rather than cached.
    /// </summary>
    public Duration GetDefaultTimeout()
    {
        return Duration.Parse(UnitConstants.DefaultTimeout(), CultureInfo.InvariantCulture);
    }

    public Frequency GetDefaultFrequency()
    {
        return Frequency.Parse(UnitConstants.DefaultFrequency(), CultureInfo.InvariantCulture);
    }

    public Frequency GetMaxFrequency()
    {
        return Frequency.Parse(UnitConstants.MaxFrequency(), CultureInfo.InvariantCulture);
    }

    public Ratio GetDefaultRatio()
    {
        return Ratio.Parse(UnitConstants.DefaultRatio(), CultureInfo.InvariantCulture);
    }

    Ratio CurrentProvider.GetRatioLimit()
    {
        return Ratio.Parse(UnitConstants.RatioLimit(), CultureInfo.InvariantCulture);
    }

    Ratio IDeviceCapabilities.GetRatioScale()
    {
        return Ratio.Parse(UnitConstants.RatioScale(), CultureInfo.InvariantCulture);
    }

    Duration IDeviceCapabilities.GetLongDuration() => LongDuration;
    Duration IDeviceCapabilities.GetExtraLongDuration() => ExtraLongDuration;
    Duration IDeviceCapabilities.GetShortDuration() => ShortDuration;
    Duration IDeviceCapabilities.GetMediumDuration() => MediumDuration;
    Duration CurrentProvider.GetLongDuration() => LongDuration;
    Duration CurrentProvider.GetExtraLongDuration() => ExtraLongDuration;
    Duration CurrentProvider.GetShortDuration() => ShortDuration;
    Duration CurrentProvider.GetMediumDuration() => MediumDuration;
    Duration CurrentProvider.GetPulseDuration() => PulseDuration;
    Duration CurrentProvider.GetRecoveryDuration() => RecoveryDuration;
    Duration IDeviceCapabilities.GetPulseDuration() => PulseDuration;
    Duration IDeviceCapabilities.GetRecoveryDuration() => RecoveryDuration;

    ElectricCurrent IDeviceCapabilities.GetLowCurrent() => LowCurrent;
    ElectricCurrent IDeviceCapabilities.GetMidCurrent() => MidCurrent;
    ElectricCurrent IDeviceCapabilities.GetHighCurrent() => HighCurrent;
    ElectricCurrent CurrentProvider.GetLowCurrent() => LowCurrent;
    ElectricCurrent CurrentProvider.GetMidCurrent() => MidCurrent;

    /// <summary>
    /// Polls every 5 ms until DeviceInfo supplies a non-blank name. The check passes for attempts 0
    /// through 1000, so it makes up to 1001 delays, at least about 5 seconds. After that it returns
    /// whatever name is set, which may be null or blank.
    /// </summary>
    public async Task<string> GetDeviceNameAsync()
    {
        int attempts = 0;
        while (string.IsNullOrWhiteSpace(GetDeviceName()))
        {
            if (attempts++ > 1000)
            {
                break;
            }

            await Task.Delay(5);
        }

        return GetDeviceName();
    }

    public ElectricCurrent GetZeroCurrent() => ElectricCurrent.Zero;

    /// <summary>
    /// Matches names case-insensitively with the invariant culture, and the first matching rail
    /// wins. Returns 0 when no name matches, while GetRailCurrent returns -1 for a missing rail or
    /// no records.
    /// </summary>
    public float GetRailCurrentByName(string name)
    {
        for (int i = 0; i < Rails.Length; i++)
        {
            if (Rails[i].Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                return GetRailCurrent((byte)i);
            }
        }

        return 0f;
    }

    /// <summary>
    /// Returns -1 when the index is past the end of Rails.
    /// </summary>
    public float GetRailCurrent(byte rail)
    {
        if (rail >= Rails.Length)
        {
            return -1f;
        }

        double total = 0d;
        bool hasRecords = false;
        foreach (TelemetryRecord record in Rails[rail].Records)
        {
            hasRecords = true;
            // Each record adds Current.Amperes / (20 × InternalResistance.Ohms). For example, 2 A
            // at 0.05 Ω adds 2, and 1 A at 0.1 Ω adds 0.5. A resistance of zero gives an infinite
            // or NaN double.
            total += record.Current.Amperes / (20d * record.InternalResistance.Ohms);
        }

        if (!hasRecords)
        {
            return -1f;
        }

        return (float)total;
    }

    /// <summary>
    /// Returns a single-element array holding the default mode.
    /// </summary>
    public OperationMode[] CreateModeBuffer()
    {
        return new OperationMode[1];
    }

    /// <summary>
    /// A null argument, or the pattern already in use, keeps the current pattern. Samples are
    /// clamped before upload. Sample memory is sent first, then the frame list.
    /// </summary>
    public void ApplyPattern(StepSequenceBuilder newPattern)
    {
        if (newPattern != null && !ReferenceEquals(GetPattern(), newPattern))
        {
            SetPattern(newPattern);
        }

        GetPattern().ClampSamples();

        UploadPatternMemory();
        UploadPattern();
    }

    /// <summary>
    /// The first byte selects the reply type, and the rest of the message is read in the fixed
    /// field order for that type. Any exception, whether from parsing or from an event handler, is
    /// caught. Handling of that message then stops, but fields already set and events already
    /// raised stay as they are.
    /// </summary>
    internal override void HandleMessage(object sender, Message2 message)
    {
        BinaryStreamReader reader = message.GetReader();

        try
        {
            ResponseType responseType = (ResponseType)reader.ReadByte2();

            switch (responseType)
            {
                case ResponseType.Voltage:
                    {
                        // The old value is kept to detect a change of more than 0.01. For example,
                        // 1.20 to 1.25 raises changed.
                        double previousValue = ReadValue();

                        // The first float becomes currentLimit, which ReadValue returns. The
                        // second becomes measuredVoltage. Both are rounded to two decimals.
                        SetCurrentLimit(Math.Round((double)reader.ReadSingle(), 2));
                        SetMeasuredVoltage(Math.Round((double)reader.ReadSingle(), 2));

                        if (GetRunMode() == default(OperationMode) && ReadValue() > 0.4)
                        {
                            SetVoltageLimit(ReadValue());
                        }

                        if (Math.Abs(previousValue - ReadValue()) > 0.01)
                        {
                            changed?.Invoke(this, EventArgs.Empty);
                        }

                        break;
                    }
                case ResponseType.DeviceInfo:
                    {
                        // The leading int32 is read and discarded.
                        reader.ReadInt32();

                        // The 4-character fixed string matches WriteFixedString(name, 4) in
                        // StartCalibration, which rejects names longer than 4.
                        SetDeviceName(reader.ReadFixedString(4));
                        SetSampleOffset(reader.ReadSingle());
                        SetSampleGain(reader.ReadSingle());
                        SetPower(Power.FromWatts(reader.ReadSingle()));
                        SetOutputEnabled(reader.ReadBool());
                        SetLevelOne(reader.ReadSingle());
                        SetLevelTwo(reader.ReadSingle());
                        SetLevelThree(reader.ReadSingle());
                        SetMeasurementMode(reader.ReadInt32());

                        // When fewer than 4 bytes remain, the interval is absent, so 2.5 is used
                        // instead.
                        if (reader.BytesRemaining() < 4)
                        {
                            SetSampleInterval(2.5f);
                        }
                        else
                        {
                            SetSampleInterval(reader.ReadSingle());
                        }

                        // Keeps the shared frame settings in step with the interval just read.
                        GetConfig().SampleInterval = GetSampleInterval();

                        // Replaces NaN levels with 2 and 20 before updating the pattern gain, so
                        // NaN from these two fields never reaches UpdateGain.
                        if (float.IsNaN(GetLevelTwo()))
                        {
                            SetLevelTwo(2f);
                        }

                        if (float.IsNaN(GetLevelOne()))
                        {
                            SetLevelOne(20f);
                        }

                        GetPattern().UpdateGain(GetLevelTwo());
                        break;
                    }
                case ResponseType.Status:
                    {
                        // Locked sets the lock flag and still reaches statusChanged. The lock is
                        // cleared only by a Setting reply with SettingId.Unlocked.
                        DeviceStatus status = (DeviceStatus)reader.ReadInt32();

                        if (status == DeviceStatus.Locked)
                        {
                            SetLocked(true);
                        }
                        else if (status == DeviceStatus.Completed || status == DeviceStatus.Aborted)
                        {
                            // Completed and Aborted turn on diagnostics polling, skip one int32
                            // and raise activeStateChanged(false). They then break out before
                            // statusChanged, so subscribers to statusChanged never see these two
                            // statuses.
                            pollDiagnostics = true;
                            reader.ReadInt32();
                            activeStateChanged?.Invoke(this, false);
                            break;
                        }

                        statusChanged?.Invoke(this, status);
                        break;
                    }
                case ResponseType.Setting:
                    {
                        SettingId setting = (SettingId)reader.ReadInt32();
                        int value = reader.ReadInt32();

                        switch (setting)
                        {
                            // Each FirmwareChunk reply triggers the next 256-byte record,
                            // zero-padded when short. For example, a 600-byte file goes out as
                            // 256, 256, then 88 bytes plus 168 of padding. The following reply
                            // sends COMPLETE, leaves update mode, clears the buffer and raises
                            // activeStateChanged(true).
                            case SettingId.FirmwareChunk:
                                using (BinaryPacketWriter writer = CreateCommand())
                                {
                                    if (fwSendingIndex >= fwFileContent.Length)
                                    {
                                        SetDeviceUpdateMode(false);
                                        fwFileContent = null;
                                        activeStateChanged?.Invoke(this, true);
                                        writer.WriteEnumAsByte(CommandCode.FIRMWARE_UPDATE_COMPLETE);
                                    }
                                    else
                                    {
                                        writer.WriteEnumAsByte(CommandCode.FIRMWARE_UPDATE_HEX_RECORD);
                                        int chunkLength = Math.Min(256, fwFileContent.Length - fwSendingIndex);
                                        writer.WriteBytes(fwFileContent, fwSendingIndex, chunkLength);
                                        if (chunkLength != 256)
                                        {
                                            writer.WritePadding(256 - chunkLength);
                                        }
                                        fwSendingIndex += chunkLength;
                                    }

                                    WriteClassBytes(writer);
                                }
                                break;
                            // Both settings advance the calibration stream only when value is 6
                            // and data is loaded. For example, 300 bytes go out as 128 at offset
                            // 0, 128 at 128 and 44 at 256. The next qualifying reply sends
                            // CAL_FLASH_ADAPTER.
                            case SettingId.CalibrationCleared:
                            case SettingId.CalibrationChunk:
                                if (value == 6 && calibrationData != null)
                                {
                                    using (BinaryPacketWriter writer = CreateCommand())
                                    {
                                        if (calibrationOffset < calibrationData.Length)
                                        {
                                            int chunkLength = Math.Min(calibrationData.Length - calibrationOffset, 128);
                                            writer.WriteEnumAsByte(CommandCode.CAL_MAP_MEMORY);
                                            writer.WriteInt32(calibrationOffset);
                                            writer.WriteInt32(chunkLength);
                                            writer.WriteBytes(calibrationData, calibrationOffset, chunkLength);
                                            calibrationOffset += chunkLength;
                                        }
                                        else
                                        {
                                            writer.WriteEnumAsByte(CommandCode.CAL_FLASH_ADAPTER);
                                        }

                                        WriteClassBytes(writer);
                                    }
                                }
                                break;
                            // Mirrors the device's rail locally, so the equality skip in
                            // ApplyRailSetting reflects the device.
                            case SettingId.Rail:
                                SetRailSetting((byte)value);
                                break;
                            case SettingId.Unlocked:
                                SetLocked(false);
                                break;
                        }

                        // Raised after the inner switch, so handlers see the state that case has
                        // already updated.
                        SettingWritten?.Invoke(this, (setting, value));
                        break;
                    }
                case ResponseType.Waveform:
                    {
                        // An arriving waveform turns diagnostics polling off.
                        pollDiagnostics = false;

                        // The header is read in order: coupling, sequence, trigger channel (byte),
                        // trigger level (uint16), tag (int32), then the time scale as two int16
                        // values.
                        ActionRequest waveform = new ActionRequest(GetConfig())
                        {
                            Coupling = (Coupling)reader.ReadInt32(),
                            Sequence = reader.ReadInt32()
                        };
                        waveform.SetTriggerChannel(reader.ReadByte2());
                        waveform.SetTriggerLevel(reader.ReadUInt16());
                        // A scale of 1 leaves the primary samples unchanged by the multiplication
                        // in the interleave loop.
                        waveform.Scale = 1;
                        waveform.Tag = reader.ReadInt32();
                        waveform.TimeScale = new Fractional.Fractional(reader.ReadInt16(), reader.ReadInt16());
                        SetCurrentWaveform(waveform);

                        // AC_COUPLED gives a channel count of 5; every other coupling gives 1.
                        waveform.Settings.ChannelCount = waveform.Coupling == Coupling.AC_COUPLED ? 5 : 1;

                        // Reads six raw channels of 8192 uint16 values in channel-major order,
                        // which is 98,304 bytes of payload.
                        ushort[][] channelData = new ushort[6][];
                        for (int channel = 0; channel < channelData.Length; channel++)
                        {
                            channelData[channel] = new ushort[8192];
                            for (int index = 0; index < channelData[channel].Length; index++)
                            {
                                channelData[channel][index] = reader.ReadUInt16();
                            }
                        }

                        // A 0/0 time scale is replaced with 1/1.
                        if (waveform.TimeScale.Numerator == 0L && waveform.TimeScale.Denominator == 0L)
                        {
                            waveform.TimeScale = new Fractional.Fractional(1L, 1L);
                        }

                        // Each output array holds 3 × 8192 = 24,576 samples, interleaved through
                        // the channel maps.
                        waveform.Samples = new ushort[2][];
                        waveform.Samples[0] = new ushort[channelData[0].Length * 3];
                        waveform.Samples[1] = new ushort[channelData[0].Length * 3];

                        for (int i = 0; i < waveform.Samples[0].Length; i++)
                        {
                            waveform.Samples[0][i] = (ushort)(channelData[PrimaryChannelMap[i % 3]][i / 3] * waveform.Scale);
                            waveform.Samples[1][i] = channelData[SecondaryChannelMap[i % 3]][i / 3];
                        }

                        waveformReady?.Invoke(this, waveform);
                        break;
                    }
                case ResponseType.Channels:
                    {
                        // Bit i selects Channels[i], read in ascending order. For example, mask
                        // 0b0101 reads channels 0 and 2. Bits 4–7 have no channel.
                        byte channelMask = reader.ReadByte2();
                        for (int i = 0; i < Channels.Length; i++)
                        {
                            if ((channelMask & 1 << i) != 0)
                            {
                                Channels[i].Read(reader);
                            }
                        }
                        break;
                    }
                case ResponseType.Rails:
                    {
                        int railCount = reader.ReadInt32();
                        // The reply replaces the whole rail array, discarding earlier telemetry.
                        Rails = new ChangeArgs[railCount];

                        // With no rails, railsChanged fires at once with the empty array, and
                        // neither cell info nor telemetry is read or requested.
                        if (railCount == 0)
                        {
                            railsChanged?.Invoke(this, Rails);
                            return;
                        }

                        for (int i = 0; i < railCount; i++)
                        {
                            (Rails[i] = new ChangeArgs()).Read(reader);
                        }

                        CellInfoData.Read(reader);

                        // Requests telemetry for rail 0, which starts the per-rail chain continued
                        // in RailCells.
                        WriteClassBytes<short>(CommandCode.REQUEST_RAIL_CELL_INFO, 0);
                        break;
                    }
                case ResponseType.RailCells:
                    {
                        // The low 16 bits hold the rail index and the high 16 bits the record
                        // count. For example, 0x00030001 means rail 1 with 3 records.
                        int combinedData = reader.ReadInt32();
                        int selectedRailIndex = combinedData & 0xFFFF;
                        long recordCount = (combinedData & 0xFFFF0000L) >> 16;

                        // An out-of-range index is logged and ends the chain without raising
                        // railsChanged.
                        if (selectedRailIndex >= Rails.Length)
                        {
                            Logger.LogError(string.Format(StringResolver.GetString(-1079742935), Rails.Length, selectedRailIndex), string.Empty);
                            return;
                        }

                        // Records for the rail are replaced, not appended.
                        Rails[selectedRailIndex].Records.Clear();

                        for (int j = 0; j < recordCount; j++)
                        {
                            TelemetryRecord record = new TelemetryRecord();
                            record.Read(reader);
                            Rails[selectedRailIndex].Records.Add(record);
                        }

                        // Requests the next rail until the last one, then raises railsChanged
                        // once. For 3 rails, rail 0 is requested by the Rails reply, rails 1 and 2
                        // are requested here, and then the event fires.
                        if (selectedRailIndex + 1 < Rails.Length)
                        {
                            WriteClassBytes<short>(CommandCode.REQUEST_RAIL_CELL_INFO, (short)(selectedRailIndex + 1));
                        }
                        else
                        {
                            railsChanged?.Invoke(this, Rails);
                        }

                        break;
                    }
                case ResponseType.Power:
                    {
                        SetPower(Power.FromWatts(reader.ReadInt32()));

                        // The trigger mode and result index are read only when bytes remain after
                        // the power value.
                        if (reader.BytesRemaining() != 0)
                        {
                            SetTriggerMode(reader.ReadInt32());
                            SetResultIndex(reader.ReadInt32());
                        }

                        break;
                    }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Without an id, the caller writes the command byte itself, as the firmware and calibration
    /// handlers do with WriteEnumAsByte.
    /// </summary>
    internal override BinaryPacketWriter CreateCommand()
    {
        return new BinaryPacketWriter(true, false, true);
    }

    internal override BinaryPacketWriter CreateCommand(Enum id)
    {
        return new BinaryPacketWriter(id, true, true, false, true);
    }

    #region Communication

    public void RequestDiagnosticsThrottled()
    {
        // The unsigned subtraction keeps the elapsed time correct across TickCount wraparound. For
        // example, a stored tick of int.MaxValue − 100 and a current tick of int.MinValue + 99
        // give 200 ms, so the call returns early.
        if (diagnosticsRequested && (uint)(Environment.TickCount - (int)diagnosticsRequestTick) < 1000u)
        {
            return;
        }

        diagnosticsRequested = true;
        diagnosticsRequestTick = (uint)Environment.TickCount;

        WriteClassBytes(CommandCode.REQUEST_DIAGNOSTIC_INFO);
    }

    /// <summary>
    /// Enters update mode, stops diagnostics polling, resets the send index and keeps the content.
    /// It then sends INIT with a leading byte 2, the header and the content length. Later
    /// FirmwareChunk replies pull the content in 256-byte records.
    /// </summary>
    internal void StartCalibrationUpload(byte[] header, byte[] fileContent)
    {
        SetDeviceUpdateMode(true);

        pollDiagnostics = false;

        fwSendingIndex = 0;
        fwFileContent = fileContent;

        using (BinaryPacketWriter writer = CreateCommand(CommandCode.INIT))
        {
            writer.WriteByte(2);
            writer.WriteBytes(header, 0, -1);
            writer.WriteInt32(fileContent.Length);

            WriteClassBytes(writer);
        }
    }

    /// <summary>
    /// Write the next rail.
    /// </summary>
    /// <param name="rail">The rail to change to.</param>
    /// <returns>True, if the set was successful.</returns>
    public bool ApplyRailSetting(byte rail)
    {
        // The local rail setting changes before the command is sent, so a repeated request for the
        // same rail sends nothing.
        if (GetRailSetting() == rail)
        {
            return false;
        }

        SetRailSetting(rail);

        using (BinaryPacketWriter writer = CreateCommand(CommandCode.SET_RAIL))
        {
            writer.WriteByte(RailId);

            writer.WriteByte(rail);

            WriteClassBytes(writer);

            return true;
        }
    }

    /// <summary>
    /// Stops a running slam pattern
    /// </summary>
    public void StopPattern()
    {
        WriteClassBytes(CommandCode.STOP_PATTERN);
    }

    /// <summary>
    /// Any call turns diagnostics polling off before the mode is checked.
    /// </summary>
    public bool StartSlam(OperationMode mode)
    {
        pollDiagnostics = false;

        // The default mode sends no SLAM. Unless the device is locked, it returns the rail to 255,
        // which sends SET_RAIL only if the rail differs, and it reports true either way.
        if (mode == default(OperationMode))
        {
            if (!IsLocked2())
            {
                ApplyRailSetting(255);
            }

            return true;
        }

        // A non-default mode is refused while locked.
        if (IsLocked2())
        {
            return false;
        }

        using (BinaryPacketWriter writer = CreateCommand(CommandCode.SLAM))
        {
            // Payload order: slam current in mA, timeout in µs, pattern index, a continuous flag,
            // then the maximum duration.
            writer.WriteDoubleAsInt32(GetSlamCurrent().Milliamperes);
            writer.WriteDoubleAsInt32(GetTimeoutDuration().Microseconds);
            writer.WriteInt32(GetPatternIndex());
            writer.WriteBool(mode == OperationMode.Continuous);

            // Durations whose microsecond count does not fit in Int32 are sent as uint.MaxValue.
            // Shorter ones are sent in microseconds.
            if (GetMaxDuration().Microseconds <= int.MaxValue)
            {
                writer.WriteDoubleAsInt32(GetMaxDuration().Microseconds);
            }
            else
            {
                writer.WriteUInt32(uint.MaxValue);
            }

            WriteClassBytes(writer);

            return true;
        }
    }

    /// <summary>
    /// Sends 16 packets of 256 samples each, walking down from index 4095. Packet start indices are
    /// 4095, 3839, …, 255, and the last packet covers 255 down to 0.
    /// </summary>
    public void UploadPatternMemory()
    {
        for (int i = 4095; i > 0; i -= 256)
        {
            using (BinaryPacketWriter writer = CreateCommand(CommandCode.SET_PATTERN_MEMORY))
            {
                writer.WriteLongAsInt16(i);

                for (int j = i; j > i - 256; j--)
                {
                    // Each sample is multiplied by 16 and masked to 15 bits, so magnitudes 0–2047
                    // stay intact. A non-negative sample of 100 becomes 1600 (0x0640).
                    if (GetPattern().samples[j] >= 0)
                    {
                        writer.WriteUInt16((ushort)(GetPattern().samples[j] * 16 & 0x7FFF));
                    }
                    else
                    {
                        // Negative samples get bit 15 set. For example, −1 gives −16 & 0x7FFF =
                        // 0x7FF0, which becomes 0xFFF0 after the XOR.
                        writer.WriteLongAsInt16((ushort)(GetPattern().samples[j] * 16 & 0x7FFF) ^ 0x8000);
                    }
                }

                WriteClassBytes(writer);
            }
        }
    }

    /// <summary>
    /// Clears the device pattern, then sends the frames in packets of up to 7. For example, 16
    /// frames go in packets starting at 0 (7 frames), 7 (7) and 14 (2). With no frames, only
    /// CLEAR_PATTERN is sent.
    /// </summary>
    public void UploadPattern()
    {
        WriteClassBytes(CommandCode.CLEAR_PATTERN);

        int i = 0;
        while (i < GetPattern().frames.Count)
        {
            using (BinaryPacketWriter writer = CreateCommand(CommandCode.SET_PATTERN))
            {
                writer.WriteLongAsByte(i);

                // A placeholder count byte is written first, then overwritten at this position
                // once the number of frames in the packet is known.
                long countPosition = writer.GetPosition();

                writer.WriteByte(0);

                int count = 0;
                while (count < 7 && i < GetPattern().frames.Count)
                {
                    GetPattern().frames[i].Write(writer);
                    count++;
                    i++;
                }

                writer.WriteByteAt(countPosition, count);

                WriteClassBytes(writer);
            }
        }
    }

    public void StartCalibration(string name, float interval, float first, float second, float third, int mode)
    {
        // Names longer than 4 characters are logged and ignored, and nothing is sent.
        if (name.Length > 4)
        {
            Logger.LogDebug(StringResolver.GetString(-1079743023));
            return;
        }

        float offset;
        // Only LSP_AD is supported, with an offset of 250. Any other type throws before any
        // command is built.
        if (GetDeviceType() == LibSlammer.LSDeviceType.LSP_AD)
        {
            offset = 250f;
        }
        else
        {
            throw new ArgumentException(StringResolver.GetString(-1079743078), StringResolver.GetString(-1079744697));
        }

        using (BinaryPacketWriter writer = CreateCommand(CommandCode.CAL_CALIBRATE))
        {
            writer.WriteEnumAsInt32(GetDeviceType());

            // Each value is stored locally as it is written, so the cache reflects the calibration
            // without waiting for a DeviceInfo reply.
            SetDeviceName(name);
            writer.WriteFixedString(name, 4);

            SetSampleOffset(offset);
            writer.WriteSingle(offset);

            SetLevelOne(first);
            writer.WriteSingle(first);

            SetLevelTwo(second);
            writer.WriteSingle(second);

            SetLevelThree(third);
            writer.WriteSingle(third);

            SetMeasurementMode(mode);
            writer.WriteInt32(mode);

            SetSampleInterval(interval);
            writer.WriteSingle(interval);

            WriteClassBytes(writer);
        }
    }

    public void LoadCalibration(ModelFile model)
    {
        // The model's NormalCount is taken from the cell info whenever it is present.
        if (CellInfoData != null)
        {
            model.NormalCount = CellInfoData.upper;
        }

        // Serializes the model into a local buffer, copies it into calibrationData and resets the
        // offset. It then sends CAL_CLEAR_MEMORY, and the device's Setting reply with value 6
        // starts the 128-byte chunk stream.
        using (BinaryPacketWriter writer = new BinaryPacketWriter(false, false, false))
        {
            model.Write(writer);

            calibrationOffset = 0;
            calibrationData = new byte[writer.GetLength()];
            writer.ReadBytes(calibrationData, 0, calibrationData.Length);
            calibrationCrc = Crc16.Compute(calibrationData, 0u);

            WriteClassBytes(CommandCode.CAL_CLEAR_MEMORY);
        }
    }

    public void ClearCalibration()
    {
        // Nulling the data makes later calibration Setting replies send nothing.
        calibrationData = null;
        WriteClassBytes(CommandCode.CAL_CLEAR_MEMORY);
    }

    #endregion

    internal override void OnPollTimer()
    {
        if (!IsReady)
        {
            return;
        }

        // Diagnostics are requested only between a Completed or Aborted status and the next
        // waveform, slam or firmware upload.
        if (pollDiagnostics)
        {
            RequestDiagnosticsThrottled();
        }
    }

    internal enum CommandCode
    {
        INVALID = -1,
        NONE = 0,
        INIT = 1,
        REQUEST_DEVICE_INFO = 2,
        REQUEST_DIAGNOSTIC_INFO = 3,
        REQUEST_RAIL_CELL_INFO = 4,
        SLAM = 5,
        SET_VSNS_COUPLING = 6,
        SET_PATTERN = 7,
        SET_PATTERN_MEMORY = 8,
        CLEAR_PATTERN = 9,
        SET_RAIL = 10,
        STOP_PATTERN = 11,
        CAL_CALIBRATE = 12,
        CAL_CLEAR_MEMORY = 13,
        CAL_MAP_MEMORY = 14,
        CAL_FLASH_ADAPTER = 15,
        /// <summary>
        /// These two share the numeric values 2 and 3 with REQUEST_DEVICE_INFO and
        /// REQUEST_DIAGNOSTIC_INFO, so the same byte goes on the wire and enum comparisons cannot
        /// tell the pairs apart.
        /// </summary>
        FIRMWARE_UPDATE_HEX_RECORD = 2,
        FIRMWARE_UPDATE_COMPLETE = 3
    }
}
