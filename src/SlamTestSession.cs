/*
 * Holds one named test session: the chosen test mode, one device-test configuration per device
 * type, and the captured results grouped by run. The mode drives two factories: ApplyTestMode
 * picks the controller that runs captures, and GetOrCreateDeviceTest builds the per-device
 * settings object. StartRun subscribes to the device's events and starts the controller. Each
 * incoming capture goes to that controller until it reports completion; StopRun then unsubscribes
 * and resets it, and CheckTimeout polls for completion or a stalled stream. Read and WriteTo share
 * one binary layout for the session header, device tests and, optionally, the grouped results.
 */
using LibSlammer;
using SlamminGUI;
using SlamminGUI.Slamming;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using UnitsNet;

/// <summary>
/// Sessions are created blank, by name, by name and mode, by copying, or by Read on a blank
/// instance; only the name-only constructor opens a form.
/// </summary>
public sealed class SlamTestSession : ISerializableRecord
{
    /// <summary>
    /// Fallback levels returned by GetVoltageLevels when no profile tail is set: positive 0.9 V,
    /// negative 1.0 V, zero 1.1 V.
    /// </summary>
    private static readonly Measurement<ElectricPotential> defaultVoltageLevels;
    public static readonly Duration DefaultOnDuration;
    public static readonly Duration DefaultOffDuration;
    private string name;
    /// <summary>
    /// Time of the last capture, or default when no capture is pending; CheckTimeout treats default
    /// as "not watching".
    /// </summary>
    private DateTime lastResultUpdate;
    public MainForm2 TestForm;
    public ControllerBase ModeRunner;
    private Guid sessionId;
    private PowerModuleReading profile;
    private bool isActive;
    private TestMode hardwareMode;
    private IDeviceConnection currentDevice;
    /// <summary>
    /// One settings object per device type, created lazily for the mode in force at creation time.
    /// </summary>
    private readonly Dictionary<LSDeviceType, IDeviceConnection> deviceTests = new Dictionary<LSDeviceType, IDeviceConnection>();
    private readonly List<string> resultsLog = new List<string>();
    private readonly List<ActionRequest> events = new List<ActionRequest>();
    /// <summary>
    /// Results keyed by run id; each group maps a capture's TestName to the results recorded under
    /// it.
    /// </summary>
    private readonly ConcurrentDictionary<string, CaptureGroup<IDateStamped, ActionRequest>> resultsMap = new ConcurrentDictionary<string, CaptureGroup<IDateStamped, ActionRequest>>();
    private readonly DeviceCalibrator runState = new DeviceCalibrator();
    public ResponseState Device = new ResponseState();

    public SlamTestSession() { }

    /// <summary>
    /// Starts inactive with no mode, so the opened form shows the mode selector instead of test
    /// views.
    /// </summary>
    public SlamTestSession(string name)
    {
        SetSessionName(name);
        SetSessionId(Guid.NewGuid());
        ShowForm();
    }

    /// <summary>
    /// Builds an active session and its controller but opens no form.
    /// </summary>
    public SlamTestSession(string name, TestMode mode)
    {
        SetSessionName(name);
        SetTestMode(mode);
        SetIsActive(true);
        SetSessionId(Guid.NewGuid());
        ApplyTestMode(mode);
    }

    /// <summary>
    /// The source name is non-blank because SetSessionName rejects blanks, so appending the suffix
    /// keeps it valid.
    /// </summary>
    public SlamTestSession(SlamTestSession other)
    {
        SetSessionName(other.GetSessionName() + " - Copy");
        SetSessionId(Guid.NewGuid());
        SetProfile(other.GetProfile());
        SetIsActive(other.IsActive());
        ApplyTestMode(other.GetTestMode());

        // With no mode there are no device tests worth copying; otherwise each one is duplicated
        // rather than shared with the source.
        if (GetTestMode() == TestMode.None)
            return;

        foreach (var kvp in other.deviceTests)
            deviceTests.Add(kvp.Key, kvp.Value.Duplicate());
    }

    static SlamTestSession()
    {
        var levels = new Measurement<ElectricPotential>();
        levels.SetPositive(ElectricPotential.FromVolts(0.9));
        levels.SetNegative(ElectricPotential.FromVolts(1.0));
        levels.SetZero(ElectricPotential.FromVolts(1.1));
        defaultVoltageLevels = levels;
        // The default durations are parsed from resolved strings with the invariant culture, so
        // they do not depend on the UI locale.
        Duration.TryParse(StringResolver.GetString(-1079746029), CultureInfo.InvariantCulture, out DefaultOnDuration);
        Duration.TryParse(StringResolver.GetString(-1079746012), CultureInfo.InvariantCulture, out DefaultOffDuration);
    }

    public List<string> GetMessages() => resultsLog;
    public List<ActionRequest> GetCaptures() => events;
    public ConcurrentDictionary<string, CaptureGroup<IDateStamped, ActionRequest>> GetCaptureGroups() => resultsMap;
    public Guid GetSessionId() => sessionId;

    public void SetSessionId(Guid newId) => sessionId = newId;

    public PowerModuleReading GetProfile() => profile;
    public void SetProfile(PowerModuleReading value) => profile = value;

    public bool IsActive() => isActive;
    public void SetIsActive(bool value) => isActive = value;

    public TestMode GetTestMode() => hardwareMode;
    public void SetTestMode(TestMode value) => hardwareMode = value;

    public IDeviceConnection GetCurrentDevice() => currentDevice;
    public void SetCurrentDevice(IDeviceConnection value) => currentDevice = value;

    public string TypeName => StringResolver.GetString(-1079626695);
    public string GetName() => TypeName;

    public DeviceCalibrator GetRunState() => runState;

    public DeviceBase GetDeviceHandle() => Device?.Owner;

    public string GetSessionName() => name;

    /// <summary>
    /// Blank or whitespace-only names throw before the field changes; a valid name is also pushed
    /// to the open form's caption.
    /// </summary>
    public void SetSessionName(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            throw new ArgumentException(StringResolver.GetString(-1079627810), StringResolver.GetString(-1079687055));

        name = value;

        if (TestForm != null)
            TestForm.Text = GetSessionName();
    }

    /// <summary>
    /// Falls back to the defaults when there is no profile or the profile has no tail.
    /// </summary>
    public Measurement<ElectricPotential> GetVoltageLevels()
    {
        var levels = GetProfile()?.Tail;
        levels ??= defaultVoltageLevels;
        return levels;
    }

    /// <summary>
    /// Stores the mode, then replaces ModeRunner with a controller bound to this session; None and
    /// unlisted modes leave the previous controller in place.
    /// </summary>
    internal void ApplyTestMode(TestMode mode)
    {
        SetTestMode(mode);

        switch (mode)
        {
            case TestMode.Transient:
                ModeRunner = new TransientController(this);
                break;
            case TestMode.PulseTrain:
                ModeRunner = new DeviceStatusReporter(this);
                break;
            case TestMode.Impedance:
                ModeRunner = new MeasurementController(this);
                break;
            case TestMode.DCLoad:
                ModeRunner = new DcLoadController(this);
                break;
            case TestMode.Delay:
                ModeRunner = new SessionGuard(this);
                break;
            case TestMode.WaveformInjection:
                ModeRunner = new WaveformController(this);
                break;
        }
    }

    /// <summary>
    /// Clears the current device before disposing, so it never points at a disposed test.
    /// </summary>
    public void ClearDeviceTests()
    {
        SetCurrentDevice(null);
        CollectionUtil.ForEach(deviceTests.Values, (IDeviceConnection test) => test?.Dispose());
        deviceTests.Clear();
    }

    /// <summary>
    /// An existing test for the device is returned whatever the mode. Otherwise None returns null
    /// and stores nothing, an unlisted mode throws, and any other mode stores a new test under the
    /// device type.
    /// </summary>
    public IDeviceConnection GetOrCreateDeviceTest(TestMode mode, LSDeviceType device)
    {
        if (!TryGetDeviceTest(device, out IDeviceConnection test))
        {
            switch (mode)
            {
                case TestMode.None:
                    return null;
                case TestMode.Transient:
                    test = new SweepController();
                    break;
                case TestMode.PulseTrain:
                    test = new SweepSettings2();
                    break;
                case TestMode.Impedance:
                    test = new SweepChannel();
                    break;
                case TestMode.DCLoad:
                    test = new SlammerDeviceConfig();
                    break;
                case TestMode.Delay:
                    test = new DelayTest();
                    break;
                case TestMode.WaveformInjection:
                    test = new WaveformInjectionTest();
                    break;
                default:
                    throw new InvalidOperationException();
            }
            deviceTests.Add(device, test);
        }

        return test;
    }

    /// <summary>
    /// Copies the generic fields onto whichever test type the device has, each type taking only the
    /// fields it uses; a waveform-injection or null test gets no values, but the form is still
    /// asked to update.
    /// </summary>
    internal void ApplySettings(GenericTestSettings settings)
    {
        switch (GetOrCreateDeviceTest(settings.Mode, settings.Device))
        {
            case SweepController transient:
                transient.CurrentSweep().SetValue(settings.Amplitude);
                transient.CurrentBaseline().SetValue(settings.Offset);
                transient.GetDelayTime().SetValue(settings.OnTime);
                transient.GetHoldTime().SetValue(settings.OffTime);
                transient.GetPulseDurationSweep().SetValue(settings.EdgeTime);
                transient.GetSampleCount().SetValue(settings.CaptureCount);
                break;
            case SweepSettings2 pulseTrain:
                pulseTrain.GetLowCurrent().SetValue(settings.Amplitude);
                pulseTrain.GetHighCurrent().SetValue(settings.Offset);
                pulseTrain.GetFrequencySweep().SetValue(settings.Frequency);
                pulseTrain.GetRatioSweep().SetValue(settings.Duty);
                pulseTrain.GetSampleCount().SetValue(settings.CaptureCount);
                break;
            case SweepChannel impedance:
                impedance.GetLowCurrent().SetValue(settings.Amplitude);
                impedance.GetHighCurrent().SetValue(settings.Offset);
                impedance.GetFrequency().SetValue(settings.Frequency);
                break;
            case SlammerDeviceConfig dcLoad:
                dcLoad.GetCurrentParameter().SetValue(settings.Amplitude);
                dcLoad.GetDurationParameter().SetValue(settings.OnTime);
                break;
            case DelayTest delay:
                delay.GetOnTimeParameter().SetValue(settings.OnTime);
                break;
        }

        TestForm?.QueueUpdateState(true);
    }

    public bool TryGetDeviceTest(LSDeviceType device, out IDeviceConnection test)
    {
        return deviceTests.TryGetValue(device, out test);
    }

    /// <summary>
    /// Totals the entries of every result list in every run group.
    /// </summary>
    public int CountCaptures()
    {
        var resultsCount = 1;

        foreach (var testMap in GetCaptureGroups())
        {
            foreach (var results in testMap.Value.Values)
                resultsCount += results.Count;
        }

        return resultsCount;
    }

    /// <summary>
    /// Reads the layout written by WriteTo in the same order; a wrong format marker throws before
    /// any state changes.
    /// </summary>
    public void Read(BinaryReader reader, int fileVersion)
    {
        var formatKey = reader.ReadInt32();

        if (formatKey != 0x54534554)
            throw new ArgumentException("This file does not contain valid Slammer test data");

        SetSessionName(reader.ReadString());
        SetSessionId(new Guid(reader.ReadString()));
        SetIsActive(reader.ReadBoolean());

        // An inactive session is stored with only its name, id and flag.
        if (!IsActive())
            return;

        // The mode must be applied before the loop, because each device entry is created for the
        // current mode and then reads its own fields.
        ApplyTestMode((TestMode)reader.ReadInt32());
        var count = reader.ReadInt32();

        for (var i = 0; i < count; i++)
        {
            var device = (LSDeviceType)reader.ReadInt32();
            ((ISerializableRecord)GetOrCreateDeviceTest(GetTestMode(), device)).Read(reader, fileVersion);
        }

        // After loading, the test keyed by LSDeviceType.Invalid is preferred as the current
        // device; otherwise the first loaded entry is used. An active session saved with no device
        // tests (given a mode before any instrument) has none; an active session with no mode is a
        // format error.
        if (deviceTests.TryGetValue(LSDeviceType.Invalid, out IDeviceConnection hardware))
            SetCurrentDevice(hardware);
        else if (deviceTests.Count > 0)
            SetCurrentDevice(deviceTests.Values.First());
        else if (GetTestMode() == TestMode.None)
            throw new FileFormatException("The test configuration file does not contain external test device settings");

        // This flag is the includeResults value written by WriteTo.
        if (!reader.ReadBoolean())
            return;

        // The results header holds a format version and the number of run groups; each group holds
        // a count of lists, and each list holds a count of entries.
        var version = reader.ReadInt32();
        var axes = reader.ReadInt32();

        for (var i = 0; i < axes; i++)
        {
            var binCount = reader.ReadInt32();

            for (var bins = 0; bins < binCount; bins++)
            {
                var eventCount = reader.ReadInt32();

                for (var eventId = 0; eventId < eventCount; eventId++)
                {
                    var resultsEntry = new ActionRequest();
                    resultsEntry.Read(reader, version);

                    // Entries older than version 5 carry no run id, so one is built from the
                    // TestName timestamp, which groups them by capture time.
                    if (version < 5)
                        resultsEntry.RunId = resultsEntry.TestName.Timestamp().ToString();

                    // Creates the run group the first time its id appears, so entries with the
                    // same id share one group.
                    if (!GetCaptureGroups().TryGetValue(resultsEntry.RunId, out var axisMap))
                        GetCaptureGroups().TryAdd(resultsEntry.RunId, axisMap = new CaptureGroup<IDateStamped, ActionRequest>());

                    axisMap.Add(resultsEntry.TestName, resultsEntry);
                    BusyIndicator.Tick();
                }
            }
        }
    }

    /// <summary>
    /// Plain saves never include results.
    /// </summary>
    public void Write(BinaryWriter writer) => WriteTo(writer, false);

    /// <summary>
    /// Writes the format marker, name, id as a string and active flag; an active session then adds
    /// the mode, the device tests keyed by device type, and a flag saying whether results follow.
    /// </summary>
    internal void WriteTo(BinaryWriter writer, bool includeResults)
    {
        writer.Write(0x54534554);
        writer.Write(GetSessionName());
        writer.Write(GetSessionId().ToString());
        writer.Write(IsActive());

        if (!IsActive())
            return;

        writer.Write((int)GetTestMode());
        writer.Write(deviceTests.Count);

        foreach (var test in deviceTests)
        {
            writer.Write((int)test.Key);
            ((ISerializableRecord)test.Value).Write(writer);
        }

        writer.Write(includeResults);

        if (includeResults)
        {
            // The results format version that Read compares against 5.
            writer.Write(8);
            writer.Write(GetCaptureGroups().Count);

            foreach (var bin in GetCaptureGroups())
            {
                writer.Write(bin.Value.Count);

                foreach (var results in bin.Value.Values)
                {
                    writer.Write(results.Count);

                    foreach (var entry in results)
                    {
                        entry.Write(writer);
                        BusyIndicator.Tick();
                    }
                }
            }
        }

        BusyIndicator.Tick();
    }

    public void EnsureForm()
    {
        if (TestForm == null)
        {
            ShowForm();

            if (!IsActive())
                return;
        }

        TestForm.RebuildModeSelector();
    }

    /// <summary>
    /// Returns false without side effects unless the connection is up and the session is active;
    /// otherwise any exception is logged and reported as false.
    /// </summary>
    public bool StartRun()
    {
        if (!MainForm.Current.session.IsConnected() || !IsActive())
            return false;

        try
        {
            TestForm?.DisposePages();
            // Addresses the current test to the bound device and records its type in the run state
            // before the controller starts.
            GetCurrentDevice().SetAddress(Device.GetName());
            var state = GetRunState();
            state.deviceType = Device.Owner.GetDeviceType();
            MainForm.Current.ApplyProjectInfo(Device.Source);

            // Only this device type raises the capture, stage, fault, status and temperature
            // events; both status and temperature changes are handled as a fault.
            if (GetDeviceHandle() is SlammerDevice3 device)
            {
                device.AddConfigChangedHandler(new EventHandler<ActionRequest>(OnCaptureReceived));
                device.ChannelValueChanged += OnStageChanged;
                device.AddFlagsChangedHandler(new EventHandler<SlammerDevice3.DeviceFlags>(OnDeviceFault));
                device.AddStatusChangedHandler(new EventHandler<int>(OnStatusChanged));
                device.AddTemperatureChangedHandler(new EventHandler<int>(OnStatusChanged));
            }

            // The controller's own result decides whether the run started.
            return ModeRunner.TryStart(GetDeviceHandle());
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
            return false;
        }
    }

    private void OnStatusChanged(object sender, int e)
    {
        OnDeviceFault(sender, SlammerDevice3.DeviceFlags.PARALLEL_FAULT);
    }

    /// <summary>
    /// Any exception is logged instead of passing back into the device's event source.
    /// </summary>
    private void OnCaptureReceived(object sender, ActionRequest e)
    {
        try
        {
            // Refreshes the stall watchdog used by CheckTimeout.
            lastResultUpdate = DateTime.Now;

            // True from the controller means the run is finished, so events are detached before
            // the session is told the run is complete.
            if (ModeRunner.ProcessSample(e))
            {
                StopRun();
                MainForm.Current.session.NotifyRunComplete();
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// The controller's Begin waits for the engine to report its Started stage rather than running
    /// at subscribe time.
    /// </summary>
    private void OnStageChanged(object sender, (SlammerDevice3.EngineStage, int) e)
    {
        if (e.Item1 == SlammerDevice3.EngineStage.Started)
            ModeRunner.Begin();
    }

    /// <summary>
    /// Logs the flags, lets the controller react, then raises a session-level fault.
    /// </summary>
    private void OnDeviceFault(object sender, SlammerDevice3.DeviceFlags e)
    {
        Logger.LogError(e.ToString(), string.Empty);
        ModeRunner?.OnTick();
        MainForm.Current.session.NotifyFault();
    }

    /// <summary>
    /// Inactive sessions never subscribed, so there is nothing to undo.
    /// </summary>
    public void StopRun()
    {
        if (!IsActive())
            return;

        try
        {
            // Clearing the timestamp stops CheckTimeout from restarting a stopped run.
            lastResultUpdate = default;

            // Fresh delegates detach the earlier handlers because delegate equality compares
            // target and method.
            if (GetDeviceHandle() is SlammerDevice3 device)
            {
                device.RemoveFlagsChangedHandler(new EventHandler<SlammerDevice3.DeviceFlags>(OnDeviceFault));
                device.ChannelValueChanged -= OnStageChanged;
                device.RemoveConfigChangedHandler(new EventHandler<ActionRequest>(OnCaptureReceived));
                device.RemoveStatusChangedHandler(new EventHandler<int>(OnStatusChanged));
                device.RemoveTemperatureChangedHandler(new EventHandler<int>(OnStatusChanged));
            }

            ModeRunner.Reset(GetDeviceHandle());
            TestForm?.QueueRefreshClear();
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// Returns false when a form is already open. Device info is bound first only when a mode is
    /// set and a connection is selected.
    /// </summary>
    public bool ShowForm()
    {
        if (TestForm != null)
            return false;

        if (GetTestMode() != TestMode.None && MainForm.Current.session.GetSelectedConnection() != null)
            ApplyDeviceInfo(MainForm.Current.session.GetSelectedConnection());

        TestForm = new MainForm2(this);

        if (IsActive())
            TestForm.ResetAndRefresh();
        else
            TestForm.RebuildModeSelector();

        // Clearing TestForm on close lets the next ShowForm or EnsureForm build a new form.
        TestForm.FormClosed += OnTestFormClosed;
        MainForm.AddDocument2(TestForm);
        return true;
    }

    /// <summary>
    /// A null connection still binds, falling back to device type Invalid, pointer width -1 and
    /// scale 1.
    /// </summary>
    internal void ApplyDeviceInfo(DeviceConnection connection)
    {
        Device.Bind(connection);
        var deviceType = connection?.GetDeviceType() ?? LSDeviceType.Invalid;
        var pointerWidth = connection?.GetPointerWidth() ?? -1;
        var device = GetDeviceHandle() as SlammerDevice3;
        // The scale factor is narrowed to a byte; only this device type supplies one.
        var scale = (byte)(device != null ? device.GetScaleFactor() : 1);
        // Selects, creating it if needed, the test for this device type under the current mode,
        // then sends it the connection details and profile.
        SetCurrentDevice(GetOrCreateDeviceTest(GetTestMode(), deviceType));
        GetCurrentDevice()?.Send(pointerWidth, deviceType, scale, GetProfile());
        TestForm?.QueueUpdateState(false);

        // Copied to a local so a form closing on another thread cannot null it between the check
        // and the call.
        var form = TestForm;

        if (form == null)
            return;

        form.InvokeOnUiThread(new ControlExtensions.ControlAction<MainForm2>(RebuildFormViews));
    }

    /// <summary>
    /// Does nothing while disconnected. A finished controller stops the run and reports completion.
    /// </summary>
    public void CheckTimeout()
    {
        if (!MainForm.Current.session.IsConnected())
            return;

        if (ModeRunner?.IsComplete() ?? false)
        {
            StopRun();
            MainForm.Current.session.NotifyRunComplete();
        }

        // After the first capture, a gap over 30 seconds triggers a restart; a capture at t and a
        // check at t+31 s gives 31 > 30, so TryStart runs again.
        if (lastResultUpdate != default(DateTime) && (DateTime.Now - lastResultUpdate).TotalSeconds > 30)
            ModeRunner?.TryStart(GetDeviceHandle());
    }

    /// <summary>
    /// Clears results, closes the form (whose close handler clears TestForm) and drops the device
    /// tests without disposing them, unlike ClearDeviceTests.
    /// </summary>
    internal void Reset()
    {
        GetCaptureGroups().Clear();
        ((Form)TestForm)?.Close();
        deviceTests.Clear();
    }

    private void OnTestFormClosed(object sender, FormClosedEventArgs e)
    {
        TestForm = null;
    }

    private void RebuildFormViews(MainForm2 form)
    {
        TestForm.RebuildViews();
    }
}
