using System;
using System.Collections.Concurrent;
using LibSlammer;
using UnitsNet;
using UnitsNet.Units;

/// <summary>
/// Tracks one sweep run: writes a header row once per start, groups requests by start time, and
/// steps the sweep when a group is full.
/// </summary>
public sealed class DeviceStatusReporter : ControllerBase
{
    private bool devStillRunning;
    private bool updatePendFinished;
    private DateTime dataStartTime;
    private bool DID_EVER_COMPLAIN;
    private bool stillMeasuring;

    public SlamTestSession Device;

    public DeviceStatusReporter(SlamTestSession device) => Device = device;

    public string GetDisplayName() => StringResolver.GetString(-1079628193);

    public SweepSettings2 GetCurrentState() => Device.GetCurrentDevice() as SweepSettings2;

    public bool IsSweep => GetCurrentState()?.IsSweepFinished() ?? false;

    /// <summary>
    /// If a status report was deferred while requests were processed, it is sent now.
    /// </summary>
    public void OnEnabled() 
    {
        updatePendFinished = true;
        if (devStillRunning)
            TryReportStatus(Device.GetDeviceHandle());
    }

    public bool TryReportStatus(DeviceBase device)
    {
        if (device == null) return false;
        try
        {
            // The default start time marks a run not yet started; ResetState restores it so the
            // next report writes a fresh header.
            if (dataStartTime == default(DateTime))
            {
                dataStartTime = DateTime.Now;
                if (!DID_EVER_COMPLAIN)
                {
                    DID_EVER_COMPLAIN = true;
                    string lowCurrent = UnitHelpers.FormatQuantity(ElectricCurrentUnit.Ampere, GetCurrentState().ReadLowCurrent().Amperes, 4);
                    string highCurrent = UnitHelpers.FormatQuantity(ElectricCurrentUnit.Ampere, GetCurrentState().ReadHighCurrent().Amperes, 4);

                    string frequency;
                    SweepParameter<Frequency> frequencySweep = GetCurrentState().GetFrequencySweep();
                    if (frequencySweep != null && frequencySweep.IsSweep)
                        frequency = UnitHelpers.FormatQuantity(FrequencyUnit.Hertz, frequencySweep.GetLowerBound().Hertz, 4)
                            + StringResolver.GetString(-1079747331)
                            + UnitHelpers.FormatQuantity(FrequencyUnit.Hertz, frequencySweep.GetUpperBound().Hertz, 4);
                    else
                        frequency = UnitHelpers.FormatQuantity(FrequencyUnit.Hertz, GetCurrentState().GetFrequencySweep().GetValue().Hertz, 4);

                    string ratio;
                    SweepParameter<Ratio> ratioSweep = GetCurrentState().GetRatioSweep();
                    if (ratioSweep != null && ratioSweep.IsSweep)
                        ratio = UnitHelpers.FormatQuantity(RatioUnit.Percent, ratioSweep.GetLowerBound().Percent, 4)
                            + StringResolver.GetString(-1079747331)
                            + UnitHelpers.FormatQuantity(RatioUnit.Percent, ratioSweep.GetUpperBound().Percent, 4);
                    else
                        ratio = UnitHelpers.FormatQuantity(RatioUnit.Percent, GetCurrentState().GetRatioSweep().GetValue().Percent, 4);

                    Device.TestForm?.MagnitudeView.Clear();
                    Device.TestForm?.PhaseView.Clear();
                    Device?.TestForm?.AddHeaderRow(
                        new object[] { string.Format(StringResolver.GetString(-1079741942), dataStartTime), highCurrent, lowCurrent, frequency, ratio },
                        dataStartTime.ToString());
                }
            }

            // Both flags clear before the device call so that a later request re-arms them.
            devStillRunning = false;
            updatePendFinished = false;
            if (device is SlammerDevice3 device2)
            {
                device2.SetStatusReport(GetCurrentState());
                if (device2.GetDeviceType() == LSDeviceType.LSP_JR)
                    device2.DefaultRail = Device.GetProfile()?.GetStatusCode() ?? 0xff;
                return device2.SetOperationMode(OperationMode.Sweep);
            }
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
        }

        return false;
    }

    public bool TryProcessRequest(ActionRequest request)
    {
        bool UpdateNextCycle = true;
        try
        {
            // Every request of one run shares the start-time key, so all its stamps land in a
            // single capture group.
            request.Key = dataStartTime.ToString();
            request.Stamp = new BatchItem(dataStartTime, GetCurrentState());
            IBulkProcessor[] processors = { Device.GetRunState() };
            if (RequestMatcher.Match(request, processors) == null)
                return false;

            // TryAdd may lose to another thread; the group already in the dictionary is then not
            // the one used here.
            if (!Device.GetCaptureGroups().TryGetValue(request.Key, out CaptureGroup<IDateStamped, ActionRequest> group))
            {
                group = new CaptureGroup<IDateStamped, ActionRequest>();
                Device.GetCaptureGroups().TryAdd(request.Key, group);
            }
            group.Add(request.Stamp, request);

            // stillMeasuring keeps the summary row to once per step until a group fills.
            if (GetCurrentState().IsSweepFinished() && !stillMeasuring)
            {
                stillMeasuring = true;
                string lowCurrent = UnitHelpers.FormatQuantity(ElectricCurrentUnit.Ampere, GetCurrentState().ReadLowCurrent().Amperes, 4);
                string highCurrent = UnitHelpers.FormatQuantity(ElectricCurrentUnit.Ampere, GetCurrentState().ReadHighCurrent().Amperes, 4);
                string frequency = UnitHelpers.FormatQuantity(FrequencyUnit.Hertz, GetCurrentState().NextFrequency().Hertz, 4);
                string ratio = UnitHelpers.FormatQuantity(RatioUnit.DecimalFraction, GetCurrentState().NextRatio().DecimalFractions, 4);
                Device.TestForm?.UpdateSummaryRow(request.Key, new object[] { string.Empty, highCurrent, lowCurrent, frequency, ratio }, request.Stamp);
            }

            Device.TestForm?.AddRequestRow(request.Key, request);
            // When the sample count is reached the sweep advances; returning true ends the run and
            // skips the status report in finally.
            if (group[request.Stamp].Count >= GetCurrentState().GetSampleCount().GetValue())
            {
                stillMeasuring = false;
                if (!GetCurrentState().IsSweepFinished() || GetCurrentState().Step())
                {
                    UpdateNextCycle = false;
                    GetCurrentState().ResetSweep();
                    return true;
                }
            }
            return false;
        }
        finally
        {
            // Runs on every exit path, including exceptions, so a pending report is always
            // re-armed.
            devStillRunning = true;
            if (UpdateNextCycle && updatePendFinished)
                TryReportStatus(Device.GetDeviceHandle());
        }
    }

    public void NotifyLastUpdate()
    {
        Device.TestForm?.MarkFinished(dataStartTime);
    }

    public void ResetState(DeviceBase device)
    {
        GetCurrentState().ResetSweep();
        dataStartTime = default;
        DID_EVER_COMPLAIN = false;
        stillMeasuring = false;
        if (device is SlammerDevice3 device2)
            device2.SetOperationMode(OperationMode.Idle);
    }

    public bool SupportsPause() => false;

    public override bool TryStart(DeviceBase device) => TryReportStatus(device);
    public override bool ProcessSample(ActionRequest request) => TryProcessRequest(request);
    public override void Begin() => OnEnabled();
    public override void OnTick() => NotifyLastUpdate();
    public override void Reset(DeviceBase device) => ResetState(device);
    public override bool IsComplete() => SupportsPause();
}
