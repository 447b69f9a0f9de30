/*
 * Holds one test session: the tests, the channel readings, the devices registered through the
 * SequencePanel and keyed by model code, and the single device type they must share. RunNextTest
 * steps through the active tests, and RunTest runs a single one. SuspendTests locks the session
 * while a test runs, which stops edits to devices and tests, and ResumeTests unlocks it. The tests
 * and channels are saved and loaded in a binary layout that starts with a magic value and a
 * version number.
 */
#nullable enable
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using LibSlammer;
using SlamminGUI;
using SlamminGUI.Slamming;
using UnitsNet;

public sealed class TestSession
{
    /// <summary>
    /// The type starts as Invalid. Any value above Invalid counts as the session's chosen device
    /// type.
    /// </summary>
    private LSDeviceType DeviceType { get; set; } = LSDeviceType.Invalid;
    private readonly Dictionary<string, DeviceConnection> _devices = new Dictionary<string, DeviceConnection>();

    public ConcurrentDictionary<string, ValueSource> Sessions = new ConcurrentDictionary<string, ValueSource>();
    /// <summary>
    /// This is an alias, so it returns the same dictionary instance as Sessions.
    /// </summary>
    public ConcurrentDictionary<string, ValueSource> Variables => Sessions;

    /// <summary>
    /// OnTemp raises this event, passing the session as the sender.
    /// </summary>
    public EventHandler<(PowerModuleReading, Measurement<ElectricPotential>)>? PotentialChanged;

    public string? Description;

    private SequencePanel DeviceRegistry { get; set; } = null!;
    private string? RunName { get; set; }
    private int CurrentIndex { get; set; }
    private bool Locked { get; set; }
    private SlamTestSession? CurrentTest { get; set; }
    private List<SlamTestSession> Tests { get; set; } = new List<SlamTestSession>();
    private List<PowerModuleReading> Channels { get; set; } = new List<PowerModuleReading>();
    private List<CellLimitsPanel> ChannelBindings { get; set; } = new List<CellLimitsPanel>();

    /// <summary>
    /// Passing false skips creating the panel. SetDeviceRegistry must then be called before any
    /// method that uses GetDeviceRegistry.
    /// </summary>
    public TestSession(bool initialize = true)
    {
        if (initialize) Initialize();
    }

    public LSDeviceType GetDeviceType()
    {
        return DeviceType;
    }
    private void SetDeviceType(LSDeviceType value)
    {
        DeviceType = value;
    }

    public SequencePanel GetDeviceRegistry()
    {
        return DeviceRegistry;
    }
    public void SetDeviceRegistry(SequencePanel value)
    {
        DeviceRegistry = value;
    }

    public string? GetRunName()
    {
        return RunName;
    }
    public void SetRunName(string? value)
    {
        RunName = value;
    }

    public int GetCurrentIndex()
    {
        return CurrentIndex;
    }
    public void SetCurrentIndex(int value)
    {
        CurrentIndex = value;
    }

    public bool IsLocked()
    {
        return Locked;
    }
    public void SetLocked(bool value)
    {
        Locked = value;
    }

    public SlamTestSession? GetCurrentTest()
    {
        return CurrentTest;
    }
    public void SetCurrentTest(SlamTestSession? value)
    {
        CurrentTest = value;
    }

    public List<SlamTestSession> GetTests()
    {
        return Tests;
    }
    public void SetTests(List<SlamTestSession> value)
    {
        Tests = value;
    }

    public List<PowerModuleReading> GetChannels()
    {
        return Channels;
    }
    public void SetChannels(List<PowerModuleReading> value)
    {
        Channels = value;
    }

    public List<CellLimitsPanel> GetChannelBindings()
    {
        return ChannelBindings;
    }
    public void SetChannelBindings(List<CellLimitsPanel> value)
    {
        ChannelBindings = value;
    }

    internal bool HasDevice(string deviceId)
    {
        return _devices.ContainsKey(deviceId);
    }

    /// <summary>
    ///     Activates the given device if it is compatible with the session.
    /// </summary>
    /// <param name="device">The device to connect to.</param>
    /// <returns><c>true</c> if successful.</returns>
    internal bool TryActivateDevice(DeviceConnection device)
    {
        // Only a connection that has reached the Firmware state can be activated.
        if (device.GetState() != ConnectionState.Firmware)
            return false;

        // Cannot connect if another device type is connected.
        if (GetDeviceType() > LSDeviceType.Invalid && device.GetDeviceType() != GetDeviceType())
            return false;

        // If the type already matches, the method returns true without pushing the device to the
        // bindings or tests again.
        if (GetDeviceType() == device.GetDeviceType())
            return true;

        try
        {
            // If anything below throws, every binding is set back to no device, the exception is
            // logged and the method returns false.
            SetDeviceType(device.GetDeviceType());

            foreach (var binding in GetChannelBindings())
                binding.UpdateDeviceState(device.GetDevice() as SlammerDevice3);

            // This loop goes through the tests of the session held by MainForm.Current, not
            // through this instance's list.
            foreach (var test in MainForm.Current.session.GetTests())
                test.ApplyDeviceInfo(device);
        }
        catch (Exception ex)
        {
            foreach (var binding in GetChannelBindings())
                binding.UpdateDeviceState(null);

            Logger.LogException(ex);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Each call adds OnTemp to every binding's reading once more. Pair it with UnsubscribeChannels
    /// so that events are not raised twice.
    /// </summary>
    internal void SubscribeChannelEvents(DeviceConnection device)
    {
        foreach (var binding in GetChannelBindings())
        {
            var reading = binding.Pack;
            reading.ReadingChanged += OnTemp;
        }

        foreach (var test in MainForm.Current.session.GetTests())
            test.ApplyDeviceInfo(GetActiveDevice());
    }

    /// <summary>
    ///     Resets the device state when no device is registered.
    /// </summary>
    internal void ResetIfEmpty()
    {
        if (_devices.Count > 0)
            return;

        SetDeviceType(LSDeviceType.Invalid);

        foreach (var binding in GetChannelBindings())
            binding.UpdateDeviceState(null);

        foreach (var test in MainForm.Current.session.GetTests())
            test.ApplyDeviceInfo(null);
    }

    public void RegisterDevice(DeviceConnection device)
    {
        // The device is stored only if the panel accepts it. Dictionary.Add throws if a device
        // with the same model code is already registered.
        if (GetDeviceRegistry().TryOpen(device))
            _devices.Add(device.modelCode, device);
    }

    public DeviceConnection GetActiveDevice()
    {
        // The active device is whichever item is checked in the panel. It can be null, which
        // callers test to decide whether anything is connected.
        return GetDeviceRegistry().GetCheckedItem();
    }

    /// <summary>
    ///     Removes the device from the session.
    /// </summary>
    /// <param name="device">The device to disconnect from.</param>
    public void UnregisterDevice(DeviceConnection device)
    {
        if (IsLocked())
            return;

        // An unknown model code leaves the panel and the device type unchanged.
        if (!_devices.Remove(device.modelCode))
            return;

        GetDeviceRegistry().RemoveItem(device);

        // Removing the last device resets the session's device type and tells the bindings and
        // tests that no device is present.
        ResetIfEmpty();
    }

    public SlamTestSession? AddTest(string name)
    {
        if (IsLocked())
            return null;

        // This overload adds the test without applying device info, unlike the settings and clone
        // overloads.
        var test = new SlamTestSession(name);
        GetTests().Add(test);
        return test;
    }

    public SlamTestSession? AddTest(string name, TestMode mode)
    {
        if (IsLocked())
            return null;

        var test = new SlamTestSession(name, mode);
        GetTests().Add(test);
        return test;
    }

    public SlamTestSession? AddTest(GenericTestSettings settings)
    {
        if (IsLocked())
            return null;

        var test = new SlamTestSession(settings.Name, settings.Mode);
        test.ApplySettings(settings);
        test.ApplyDeviceInfo(GetActiveDevice());
        GetTests().Add(test);
        return test;
    }

    public SlamTestSession? CloneTest(SlamTestSession source)
    {
        if (IsLocked())
            return null;

        var test = new SlamTestSession(source);
        test.ApplyDeviceInfo(GetActiveDevice());
        GetTests().Add(test);
        return test;
    }

    /// <summary>
    /// Starts running the tests from the first one.
    /// </summary>
    internal void StartRun()
    {
        // Starting at -1 makes the scan in RunNextTest begin at index 0.
        SetCurrentIndex(-1);
        RunNextTest();
    }

    internal void RunNextTest()
    {
        // -2 marks a single-test run started by RunTest, so when that test completes the run
        // finishes instead of moving to the next test.
        if (GetCurrentIndex() == -2)
        {
            SetCurrentTest(null);
            FinishRun();
            return;
        }

        // Returns with no tests or no active device, without calling FinishRun.
        if (GetTests().Count == 0)
            return;

        if (GetActiveDevice() == null)
            return;

        SetCurrentTest(null);

        // Scans forward from the last index for the next active test. For example, with tests [A
        // inactive, B active] and index -1, A is skipped, the loop stops at index 1 on B, and the
        // next call starts at 2.
        for (int i = GetCurrentIndex() + 1; i < GetTests().Count; i++)
        {
            SetCurrentIndex(i);
            SetCurrentTest(GetTests()[i]);

            if (GetCurrentTest()!.IsActive())
                break;
        }

        // The current test is null when no index was left to scan. It is inactive when the scan
        // reached the end without a match. Either case ends the run.
        if (GetCurrentTest() == null || !GetCurrentTest()!.IsActive())
        {
            SetCurrentIndex(-1);
            SetCurrentTest(null);
            FinishRun();
            return;
        }

        // The running state is entered on a thread-pool thread, so this method returns before it
        // takes effect.
        Task.Run(new Action(MainForm.Current.EnterRunningState));
    }

    public void RunTest(SlamTestSession test)
    {
        if (GetTests().Count == 0)
            return;

        if (GetActiveDevice() == null)
            return;

        if (!test.IsActive())
            return;

        SetCurrentIndex(-2);
        SetCurrentTest(test);

        Task.Run(new Action(MainForm.Current.EnterRunningState));
    }

    internal void FinishRun()
    {
        MainForm.Current.ExitRunningState();
        SetCurrentIndex(-1);
        SetCurrentTest(null);
    }

    public void RemoveTest(SlamTestSession test)
    {
        if (IsLocked())
            return;

        (test.TestForm as Form)?.Close();
        test.TestForm = null;

        GetTests().Remove(test);
    }

    internal void SuspendTests()
    {
        // Locking first makes the add, remove, clone and unregister methods do nothing while the
        // test runs.
        SetLocked(true);

        foreach (var pair in _devices)
        {
            var device = pair.Value.GetDevice() as SlammerDevice3;
            if (device == null)
                continue;
            device.SendTestState(true, false);
        }

        foreach (var binding in GetChannelBindings())
            binding.DisableInput();

        foreach (var test in GetTests())
        {
            if (test.TestForm != null)
                test.TestForm.InvokeOnUiThread(_ => test.TestForm.RebuildViews());
        }

        // A current test must already be set, by RunNextTest or RunTest. If it fails to start, the
        // run is finished at once.
        if (!GetCurrentTest()!.StartRun())
            FinishRun();
    }

    internal void ResumeTests()
    {
        SetLocked(false);

        foreach (var pair in _devices)
        {
            var device = pair.Value.GetDevice() as SlammerDevice3;
            if (device == null)
                continue;
            device.SendTestState(false, true);
        }

        foreach (var test in GetTests())
        {
            if (test.TestForm != null)
                test.TestForm.InvokeOnUiThread(_ => test.TestForm.RebuildViews());
        }

        foreach (var binding in GetChannelBindings())
            binding.EnableInput();

        // The reverse of SuspendTests: devices get the opposite flags, views are rebuilt before
        // inputs are re-enabled, and the current test is stopped last.
        GetCurrentTest()?.StopRun();
    }

    /// <summary>
    /// Passes the active device to all tests that have an open form.
    /// </summary>
    internal void AssignDeviceToTests()
    {
        var device = GetActiveDevice();

        foreach (var test in GetTests())
        {
            if (test.TestForm == null)
                continue;
            test.ApplyDeviceInfo(device);
        }
    }

    internal void StopCurrentTest()
    {
        // This only acts while the session is locked, which means during a run.
        if (!IsLocked())
            return;

        GetCurrentTest()?.CheckTimeout();
    }

    public int SumTestSteps()
    {
        int sum = 0;

        for (int i = 0; i < GetTests().Count; i++)
        {
            sum += GetTests()[i].CountCaptures();
        }

        return sum;
    }

    public bool Deserialize(BinaryReader reader)
    {
        // Fails unless the stream starts with the magic value that Serialize writes.
        int expected = reader.ReadInt32();

        if (expected != 5_722_956)
            return false;

        ushort then = reader.ReadUInt16();

        // Versions 3 and 4 are accepted, and each item reader is told which one applies.
        if (then > 4 || then < 3)
            return false;

        var count1 = reader.ReadInt32();

        for (int i = 0; i < count1; i++)
        {
            try
            {
                var test = new SlamTestSession();
                test.Read(reader, then);
                // Loaded items are appended to the existing lists. If an ArgumentException stops
                // the load partway, the items read before it stay in the lists. Other exceptions,
                // such as a truncated stream, propagate to the caller.
                GetTests().Add(test);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        var count2 = reader.ReadInt32();

        for (int i = 0; i < count2; i++)
        {
            try
            {
                var channel = new PowerModuleReading();
                channel.Read(reader, then);
                GetChannels().Add(channel);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        return true;
    }

    public void Serialize(BinaryWriter writer, bool includeDeviceData)
    {
        // Layout: magic int, ushort version 4, test count, then the tests, then the channel count
        // and the channels.
        writer.Write(5_722_956);
        writer.Write((ushort)4);
        writer.Write(GetTests().Count);

        for (int i = 0; i < GetTests().Count; ++i)
        {
            // includeDeviceData is passed to each test. Channels are written without it.
            GetTests()[i].WriteTo(writer, includeDeviceData);
        }

        writer.Write(GetChannels().Count);

        for (int i = 0; i < GetChannels().Count; ++i)
        {
            GetChannels()[i].Write(writer);
        }
    }

    private void OnTemp(object? sender, (PowerModuleReading, Measurement<ElectricPotential>) e)
    {
        if (PotentialChanged == null) return;

        PotentialChanged(this, e);
    }

    public void UnsubscribeChannels()
    {
        foreach (var binding in GetChannelBindings())
        {
            // Each binding's tab is removed from the panel and its handler detached, then the list
            // is emptied.
            GetDeviceRegistry().RemoveTab(binding);
            var reading = binding.Pack;
            reading.ReadingChanged -= OnTemp;
        }

        GetChannelBindings().Clear();
    }

    public bool TryGetResult(string name, out CaptureGroup<IDateStamped, ActionRequest> group)
    {
        foreach (var test in GetTests())
        {
            // Tests are searched in list order, so the first test that has a group with this name
            // wins.
            if (test.GetCaptureGroups().TryGetValue(name, out group!))
                return true;
        }

        group = null!;

        return false;
    }

    // Other names the callers use.
    public bool IsConnected() => GetActiveDevice() != null;
    public DeviceConnection GetSelectedConnection() => GetActiveDevice();
    public LSDeviceType GetPreferedLSDeviceType() => GetDeviceType();
    public SlamTestSession? AddGenericTest(GenericTestSettings settings) => AddTest(settings);
    internal void NotifyRunComplete() => RunNextTest();
    internal void NotifyFault() => FinishRun();

    public void Initialize()
    {
        // Only one panel may exist at a time. Shutdown clears the instance so that a new session
        // can initialize.
        if (SequencePanel.Instance != null)
            throw new InvalidOperationException("The App class is a singleton instance!");

        SetDeviceRegistry(SequencePanel.Create(this));
    }

    public void Shutdown()
    {
        // Tests are reset before the lists are cleared. The panel is then asked to close, and its
        // instance is dropped.
        MainForm.Current.SetSessionName(null);
        SetCurrentTest(null);

        foreach (var test in GetTests())
        {
            test.Reset();
        }

        GetTests().Clear();
        GetChannels().Clear();

        SequencePanel.Instance?.RequestClose();
        SequencePanel.Instance = null;
    }
}
