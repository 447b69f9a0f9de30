/*
 * Drives one timed run of a current and pulse-duration sweep on a slammer device through the
 * ControllerBase hooks at the end of the file. TryStart arms the device and writes a header row
 * once per run. ProcessSample files each request into a capture group keyed by the run's start
 * time, writes per-step summary and request rows, and resets the sweep once a step has enough
 * samples. Reset clears the run. The applyCompleted and startRequested flags let Begin ask for a
 * start while a sample is still being processed, and the start is then carried out in that
 * sample's finally block.
 */
using System;
using System.Collections.Concurrent;
using LibSlammer;
using UnitsNet;

public sealed class TransientController : ControllerBase
{
    /// <summary>
    /// Cleared by CanTransition and set again in CanApply's finally block, so Start arms the device
    /// directly only when no sample is pending.
    /// </summary>
    private bool applyCompleted = true;

    /// <summary>
    /// Set by Start and cleared by CanTransition. A request still pending after CanApply returns
    /// false triggers another CanTransition.
    /// </summary>
    private bool startRequested;

    /// <summary>
    /// The default value means no run has started yet. CanTransition stamps it once and Transition
    /// clears it. Its formatted text becomes the key for the capture group and the form rows.
    /// </summary>
    private DateTime startTime;

    /// <summary>
    /// Makes sure the run header row is written only once per run. Transition resets it.
    /// </summary>
    private bool headerWritten;

    /// <summary>
    /// Makes sure one summary row is written per sweep step. It is cleared when a step collects its
    /// full sample count or when the run is reset.
    /// </summary>
    private bool stepHeaderWritten;

    public SlamTestSession Host;

    public TransientController(SlamTestSession session)
    {
        this.Host = session;
    }

    public string GetLabel()
    {
        return StringResolver.GetString(-1079628182);
    }

    /// <summary>
    /// Returns null when the host's current device is not a SweepController. Most methods below
    /// dereference the result without checking it.
    /// </summary>
    public SweepController GetCurrentState()
    {
        return this.Host.GetCurrentDevice() as SweepController;
    }

    /// <summary>
    /// Returns false when there is no SweepController, and otherwise whatever IsSweepComplete
    /// reports.
    /// </summary>
    public bool IsSweep()
    {
        bool result;
        if (this.GetCurrentState() != null)
        {
            result = this.GetCurrentState().IsSweepComplete();
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Returns true only when target is a SlammerDevice3 that accepts its new operation mode. A
    /// null target, any other device type, a rejected mode, or an exception (which is logged) gives
    /// false.
    /// </summary>
    public bool CanTransition(DeviceBase target)
    {
        if (target == null)
        {
            return false;
        }
        try
        {
            // Only the first call after a reset stamps the start time and writes the header. Later
            // calls only re-arm the device.
            if (this.startTime == default(DateTime))
            {
                this.startTime = DateTime.Now;
                if (!this.headerWritten)
                {
                    this.headerWritten = true;
                    string text;
                    // An active sweep is shown as its lower and upper bound joined by a separator
                    // text, and an inactive one as its single value.
                    if (this.GetCurrentState().CurrentSweep().IsActive())
                    {
                        text = UnitHelpers.FormatQuantity(UnitsNet.Units.ElectricCurrentUnit.Ampere, this.GetCurrentState().CurrentSweep().GetLowerBound().Amperes, 4);
                        string text2 = UnitHelpers.FormatQuantity(UnitsNet.Units.ElectricCurrentUnit.Ampere, this.GetCurrentState().CurrentSweep().GetUpperBound().Amperes, 4);
                        text = text + StringResolver.GetString(-1079747331) + text2;
                    }
                    else
                    {
                        text = UnitHelpers.FormatQuantity(UnitsNet.Units.ElectricCurrentUnit.Ampere, this.GetCurrentState().CurrentSweep().GetValue().Amperes, 4);
                    }
                    string text3 = UnitHelpers.FormatQuantity(UnitsNet.Units.ElectricCurrentUnit.Ampere, this.GetCurrentState().CurrentBaseline().GetValue().Amperes, 4);
                    string text4;
                    if (this.GetCurrentState().GetPulseDurationSweep().IsActive())
                    {
                        string text5 = UnitHelpers.FormatQuantity(UnitsNet.Units.DurationUnit.Nanosecond, this.GetCurrentState().GetPulseDurationSweep().GetLowerBound().Nanoseconds, 4);
                        string text6 = UnitHelpers.FormatQuantity(UnitsNet.Units.DurationUnit.Nanosecond, this.GetCurrentState().GetPulseDurationSweep().GetUpperBound().Nanoseconds, 4);
                        text4 = text5 + StringResolver.GetString(-1079747331) + text6;
                    }
                    else
                    {
                        text4 = UnitHelpers.FormatQuantity(UnitsNet.Units.DurationUnit.Nanosecond, this.GetCurrentState().GetPulseDurationSweep().GetValue().Nanoseconds, 4);
                    }
                    string text7 = UnitHelpers.FormatQuantity(UnitsNet.Units.DurationUnit.Nanosecond, this.GetCurrentState().GetDelayTime().GetValue().Nanoseconds, 4);
                    string text8 = UnitHelpers.FormatQuantity(UnitsNet.Units.DurationUnit.Nanosecond, this.GetCurrentState().GetHoldTime().GetValue().Nanoseconds, 4);
                    // The header row holds the start time, baseline current, current range, delay,
                    // hold and pulse duration. Its key is the start time formatted the same way
                    // CanApply formats request keys.
                    this.Host.TestForm?.AddHeaderRow(new object[]
                    {
                        string.Format(StringResolver.GetString(-1079741942), this.startTime),
                        text3,
                        text,
                        text7,
                        text8,
                        text4
                    }, this.startTime.ToString(StringResolver.GetString(-1079656140)));
                }
            }
            // Marks a sample as pending and consumes any start request, so a Start that arrives
            // before the next sample finishes is deferred to CanApply.
            this.applyCompleted = (this.startRequested = false);
            SlammerDevice3 device;
            if ((device = (target as SlammerDevice3)) != null)
            {
                device.SetLink(this.GetCurrentState());
                // Actual mode is chosen only when the duration step, clamped for this device type,
                // equals exactly 200 ns. Any other step uses Predefined.
                OperationMode mode = (SlammerDevice3.ClampDuration(device.GetDeviceType(), this.GetCurrentState().CalculateDurationStep()) == Duration.FromNanoseconds(200.0)) ? OperationMode.Actual : OperationMode.Predefined;
                if (device.GetDeviceType() == LSDeviceType.LSP_JR)
                {
                    // LSP_JR devices also get a default rail taken from the host profile's status
                    // code, or 255 when there is no profile.
                    device.DefaultRail = new byte?((this.Host.GetProfile() != null) ? this.Host.GetProfile().GetStatusCode() : byte.MaxValue);
                }
                bool flag = device.SetOperationMode(mode);
                // If the device rejects the mode, the run is marked finished on the form using the
                // current start time.
                if (!flag && this.Host.TestForm != null)
                {
                    this.Host.TestForm.MarkFinished(this.startTime);
                }
                return flag;
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return false;
    }

    /// <summary>
    /// Returns true only when the current step has reached its sample count and the sweep was
    /// reset. The finally block then decides whether to re-arm the device.
    /// </summary>
    public bool CanApply(ActionRequest request)
    {
        bool flag = false;
        bool result;
        try
        {
            // Every request in one run gets the same start-time key, so all of them land in one
            // capture group.
            request.Key = this.startTime.ToString(StringResolver.GetString(-1079656140));
            request.Stamp = new SignalReading(this.startTime, this.GetCurrentState());
            IBulkProcessor[] processors = new IBulkProcessor[]
            {
                this.Host.GetRunState()
            };
            CurveParser.ExtractCurves(request, processors);
            CaptureGroup<IDateStamped, ActionRequest> group;
            // Gets the capture group for this run's key from the host's concurrent dictionary, or
            // creates and adds one.
            if (!this.Host.GetCaptureGroups().TryGetValue(request.Key, out group))
            {
                ConcurrentDictionary<string, CaptureGroup<IDateStamped, ActionRequest>> concurrentDictionary = this.Host.GetCaptureGroups();
                string key = request.Key;
                CaptureGroup<IDateStamped, ActionRequest> value = new CaptureGroup<IDateStamped, ActionRequest>();
                concurrentDictionary.TryAdd(key, value);
                group = value;
            }
            group.Add(request.Stamp, request);
            // When IsSweepComplete holds, one summary row per step records the current step,
            // current value, delay, hold and duration step, tied to this request's stamp.
            if (this.GetCurrentState().IsSweepComplete())
            {
                if (!this.stepHeaderWritten)
                {
                    this.stepHeaderWritten = true;
                    string text = UnitHelpers.FormatQuantity(UnitsNet.Units.ElectricCurrentUnit.Milliampere, this.GetCurrentState().CalculateCurrentStep().Milliamperes, 4);
                    string text2 = UnitHelpers.FormatQuantity(UnitsNet.Units.ElectricCurrentUnit.Milliampere, this.GetCurrentState().GetCurrentValue().Milliamperes, 4);
                    string text3 = UnitHelpers.FormatQuantity(UnitsNet.Units.DurationUnit.Nanosecond, this.GetCurrentState().GetDelayValue().Nanoseconds, 4);
                    string text4 = UnitHelpers.FormatQuantity(UnitsNet.Units.DurationUnit.Nanosecond, this.GetCurrentState().GetHoldValue().Nanoseconds, 4);
                    string text5 = UnitHelpers.FormatQuantity(UnitsNet.Units.DurationUnit.Nanosecond, this.GetCurrentState().CalculateDurationStep().Nanoseconds, 4);
                    var form = this.Host.TestForm;
                    if (form != null)
                    {
                        form.UpdateSummaryRow(request.Key, new object[]
                        {
                            string.Empty,
                            text2,
                            text,
                            text3,
                            text4,
                            text5
                        }, request.Stamp);
                    }
                }
            }
            var form2 = this.Host.TestForm;
            if (form2 != null)
            {
                form2.AddRequestRow(request.Key, request);
            }
            // The step ends when the entries under this stamp reach the sample count; with a count
            // of 3, the third request ends it. The sweep is then reset and true is returned if
            // IsSweepComplete is false or AdvanceStep returns true. Otherwise the result is false.
            if (group[request.Stamp].Count >= this.GetCurrentState().GetSampleCount().GetValue())
            {
                this.stepHeaderWritten = false;
                if (!this.GetCurrentState().IsSweepComplete() || this.GetCurrentState().AdvanceStep())
                {
                    this.GetCurrentState().ResetSweep();
                    result = (flag = true);
                    return result;
                }
            }
            result = (flag = false);
        }
        finally
        {
            // Runs even when an exception is thrown. It clears the pending-sample state and, if
            // Start was called meanwhile and this call did not return true, arms the device now.
            this.applyCompleted = true;
            if (this.startRequested && !flag)
            {
                this.CanTransition(this.Host.GetDeviceHandle());
            }
        }
        return result;
    }

    /// <summary>
    /// Ends a run. It resets the sweep and clears the start time and both header flags, so the next
    /// CanTransition writes a fresh header. A SlammerDevice3 is set to mode None.
    /// </summary>
    public void Transition(DeviceBase target)
    {
        this.GetCurrentState().ResetSweep();
        this.startTime = default(DateTime);
        this.headerWritten = false;
        this.stepHeaderWritten = false;
        SlammerDevice3 device;
        if ((device = (target as SlammerDevice3)) != null)
        {
            device.SetOperationMode(OperationMode.None);
        }
    }

    /// <summary>
    /// If a sample is still being processed, only the request flag is set, and CanApply's finally
    /// block carries out the start.
    /// </summary>
    public void Start()
    {
        this.startRequested = true;
        if (this.applyCompleted)
        {
            this.CanTransition(this.Host.GetDeviceHandle());
        }
    }

    /// <summary>
    /// Marks the run finished on the form using the current start time, which is still the default
    /// value if no run began.
    /// </summary>
    public void Stop()
    {
        var form = this.Host.TestForm;
        if (form != null)
        {
            form.MarkFinished(this.startTime);
        }
    }

    public bool IsContinuous()
    {
        return false;
    }

    /// <summary>
    /// These bind the ControllerBase hooks to the methods above. As a result, IsComplete always
    /// returns false and OnTick marks the run finished.
    /// </summary>
    public override bool TryStart(DeviceBase device) => CanTransition(device);
    public override bool ProcessSample(ActionRequest request) => CanApply(request);
    public override void Begin() => Start();
    public override void OnTick() => Stop();
    public override void Reset(DeviceBase device) => Transition(device);
    public override bool IsComplete() => IsContinuous();
}
