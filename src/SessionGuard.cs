/*
 * Watches a slammer device through one delay step of a test session and reports when the step is
 * over. TryStart binds the active chart panel and records a baseline reading. Polls to IsComplete
 * then wait until the device's power limit is zero or less, start the clock, end early with a
 * logged error if the reading drifts more than 0.2 from the baseline, and otherwise feed elapsed
 * values to the chart until the configured duration passes. Reset clears the start time so the
 * next run waits for the power limit again.
 */
using System;
using System.Runtime.CompilerServices;

public sealed class SessionGuard : ControllerBase
{
    private DateTime _startTime;

    private double _initialReading;

    public SlamTestSession Context;

    public SessionGuard(SlamTestSession session)
    {
        Context = session;
    }

    public string GetLabel()
    {
        return StringResolver.GetString(-1079627953);
    }

    public DelayTest GetTimer()
    {
        return Context.GetCurrentDevice() as DelayTest;
    }

    [SpecialName]
    public bool CanSkip()
    {
        return false;
    }

    public bool Handle(DeviceBase device)
    {
        if (device == null)
        {
            return false;
        }

        ChartPanel chart = Context.TestForm?.ActivePanel as ChartPanel;

        if (chart != null)
        {
            chart.BindDataSource();
        }

        SlammerDevice3 slammer = device as SlammerDevice3;

        if (slammer != null)
        {
            // Baseline for the drift check in IsFinished; it is only set when the device is a
            // SlammerDevice3.
            _initialReading = slammer.ReadValue();
        }

        return true;
    }

    public override void Reset(DeviceBase device)
    {
        // The default value means "not started", so the next IsFinished call waits for the power
        // limit again before timing.
        _startTime = default(DateTime);
    }

    public void OnEnter()
    {
    }

    public void OnExit()
    {
    }

    public bool IsFinished()
    {
        SlammerDevice3 slammer = Context.GetDeviceHandle() as SlammerDevice3;

        if (slammer == null)
        {
            return true;
        }

        if (_startTime == default(DateTime))
        {
            // While the power limit is positive the step stays open without timing; the first call
            // that sees zero or less stamps the start time.
            if (slammer.GetPowerLimit() > 0.0)
            {
                return false;
            }

            _startTime = DateTime.Now;
        }

        // Example: a baseline of 5.0 and a reading of 5.25 differ by 0.25, which is above 0.2, so
        // an error is logged and the step ends.
        if (Math.Abs(_initialReading - slammer.ReadValue()) > 0.2)
        {
            Logger.LogError(StringResolver.GetString(-1079627937), string.Empty);
            return true;
        }

        if (Context.TestForm?.ActivePanel is ChartPanel chart)
        {
            chart.AppendElapsedValues(_startTime);
        }

        // The duration is compared by its total length in milliseconds.
        if ((DateTime.Now - _startTime).TotalMilliseconds > GetTimer().GetSettings().GetDuration().Milliseconds)
        {
            return true;
        }

        return false;
    }

    public override bool TryStart(DeviceBase device) => Handle(device);
    public override void Begin() => OnEnter();
    public override void OnTick() => OnExit();
    public override bool IsComplete() => IsFinished();
}
