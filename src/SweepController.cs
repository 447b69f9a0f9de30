/*
 * Holds the settings for a pulsed current sweep: a current sweep, a baseline current, delay and
 * hold times, a pulse-duration sweep and a sample count. These settings can be stored and
 * restored, copied and sized to a device. The constructor gives each parameter its default
 * settings and binary converters. Send then sets the ranges from the port value and device type.
 * Stepping runs as a nested loop: CalculateDurationStep and CalculateCurrentStep compute the point
 * for the current indexes and raise the stop flags, and AdvanceStep moves the duration index first
 * and the current index only when the duration sweep has ended. ResetSweep must be called before a
 * new sweep because the flags and indexes persist.
 */
using System;
using System.IO;
using UnitsNet;
using LibSlammer;

public sealed class SweepController : IDeviceConnection, IDisposable, ISerializableRecord
{
    /// <summary>
    /// Step position of the current sweep. It is only advanced by AdvanceStep after the duration
    /// sweep has ended.
    /// </summary>
    private int index;
    /// <summary>
    /// Step position of the pulse-duration sweep. AdvanceStep resets it to zero each time the
    /// current index moves.
    /// </summary>
    private int index_duration;
    /// <summary>
    /// Set by CalculateCurrentStep when the current sweep is disabled or has reached its upper
    /// bound. AdvanceStep reads it to decide whether the whole sweep is finished.
    /// </summary>
    private bool stop;
    /// <summary>
    /// Set by CalculateDurationStep in the same way as stop, but for the pulse-duration sweep.
    /// </summary>
    private bool stop_delay;
    public bool response;
    private bool allStep_Accept;
    private int _tryCnt;
    private LSDeviceType _baudrate;
    private string _comPort;
    private bool disposedValue;

    private SweepParameter<ElectricCurrent> _currentSweep;
    private BoundedValue<ElectricCurrent> _currentBaseline;
    private BoundedValue<Duration> _delayTime;
    private BoundedValue<Duration> _holdTime;
    private SweepParameter<Duration> _pulseDurationSweep;
    private BoundedValue<ushort> _sampleCount;

    public SweepController()
    {
        // Currents are written as a double in amperes and read back the same way, so the stored
        // number must stay in amperes for Read and Write to agree.
        SweepParameter<ElectricCurrent> currentSweep = new SweepParameter<ElectricCurrent>
        {
            ReadValue = reader => ElectricCurrent.FromAmperes(reader.ReadDouble()),
            WriteValue = (writer, value) => writer.Write(value.Amperes)
        };
        currentSweep.SetUnit(new SweepSettings
        {
            PointCount = 2,
            SampleCount = 1000,
            MaxValue = 5000m,
            EndValue = 10000m,
            StepSize = 5000m,
            StartValue = 5,
            StartFrequency = 5000m,
            IsDirty = true,
            Output = ExpandMode.Expanded,
            Title = StringResolver.GetString(-1079744627)
        });
        SetCurrentSweep(currentSweep);

        BoundedValue<ElectricCurrent> currentBaseline = new BoundedValue<ElectricCurrent>
        {
            ReadValue = reader => ElectricCurrent.FromAmperes(reader.ReadDouble()),
            WriteValue = (writer, value) => writer.Write(value.Amperes)
        };
        currentBaseline.SetUnit(new SweepSettings
        {
            PointCount = 3,
            SampleCount = 1000,
            MaxValue = 80m,
            StepSize = 5m,
            IsDirty = true,
            Title = StringResolver.GetString(-1079744799)
        });
        SetCurrentBaseline(currentBaseline);

        // Delay, hold and pulse duration are stored as doubles in microseconds by these
        // converters.
        BoundedValue<Duration> delayTime = new BoundedValue<Duration>
        {
            ReadValue = reader => Duration.FromMicroseconds(reader.ReadDouble()),
            WriteValue = (writer, value) => writer.Write(value.Microseconds)
        };
        delayTime.SetUnit(new SweepSettings
        {
            PointCount = 9,
            SampleCount = 2,
            IsAutoRange = true,
            StepValue = 0.01,
            StepSize = 100m,
            IsDirty = true,
            Title = StringResolver.GetString(-1079745511)
        });
        SetDelayTime(delayTime);

        BoundedValue<Duration> holdTime = new BoundedValue<Duration>
        {
            ReadValue = reader => Duration.FromMicroseconds(reader.ReadDouble()),
            WriteValue = (writer, value) => writer.Write(value.Microseconds)
        };
        holdTime.SetUnit(new SweepSettings
        {
            PointCount = 9,
            SampleCount = 2,
            IsAutoRange = true,
            StepValue = 0.01,
            StepSize = 100m,
            IsDirty = true,
            IsReversed = true,
            Title = StringResolver.GetString(-1079745493),
            LogProgress = false
        });
        SetHoldTime(holdTime);

        SweepParameter<Duration> pulseDurationSweep = new SweepParameter<Duration>
        {
            ReadValue = reader => Duration.FromMicroseconds(reader.ReadDouble()),
            WriteValue = (writer, value) => writer.Write(value.Microseconds)
        };
        pulseDurationSweep.SetUnit(new SweepSettings
        {
            PointCount = 8,
            MaximumLevel = 11m,
            IsAutoRange = true,
            MaxValue = 80m,
            StepSize = 5m,
            StepValue = 2e-08,
            StartValue = 2e-07,
            Output = ExpandMode.Expanded,
            SweepMode = SweepType.Linear,
            Title = StringResolver.GetString(-1079745484)
        });
        SetPulseDurationSweep(pulseDurationSweep);

        // The sample count is stored as a raw UInt16 with no unit conversion.
        BoundedValue<ushort> sampleCount = new BoundedValue<ushort>
        {
            ReadValue = reader => reader.ReadUInt16(),
            WriteValue = (writer, value) => writer.Write(value)
        };
        sampleCount.SetUnit(new SweepSettings
        {
            MaximumLevel = 30m,
            SampleCount = 1000,
            MaxValue = 80m,
            EndValue = 100m,
            StepSize = 5m,
            StepValue = 1,
            StartFrequency = 2m,
            Title = StringResolver.GetString(-1079744965),
            ShowPlot = false,
            LogProgress = false
        });
        // These defaults are only a starting point; Send replaces every range with device-specific
        // limits.
        SetSampleCount(sampleCount);
    }

    public bool IsActive()
    {
        return allStep_Accept;
    }

    public void SetActive(bool seltValue)
    {
        allStep_Accept = seltValue;
    }

    public int GetPort()
    {
        return _tryCnt;
    }
    public void SetPort(int value)
    {
        _tryCnt = value;
    }
    public LSDeviceType GetDeviceType()
    {
        return _baudrate;
    }
    public void SetDeviceType(LSDeviceType value)
    {
        _baudrate = value;
    }
    public string GetAddress()
    {
        return _comPort;
    }
    public void SetAddress(string value)
    {
        _comPort = value;
    }
    /// <summary>
    /// Returns the flag that Dispose sets, so it is true once Dispose has run.
    /// </summary>
    public bool IsOpen()
    {
        return disposedValue;
    }
    private void SignalAborted(bool value) => disposedValue = value;
    public string GetName() { return StringResolver.GetString(-1079743548); }

    public SweepParameter<ElectricCurrent> CurrentSweep()
    {
        return _currentSweep;
    }
    public void SetCurrentSweep(SweepParameter<ElectricCurrent> value)
    {
        _currentSweep = value;
    }

    public BoundedValue<ElectricCurrent> CurrentBaseline()
    {
        return _currentBaseline;
    }
    public void SetCurrentBaseline(BoundedValue<ElectricCurrent> value)
    {
        _currentBaseline = value;
    }

    public BoundedValue<Duration> GetDelayTime()
    {
        return _delayTime;
    }
    public void SetDelayTime(BoundedValue<Duration> value)
    {
        _delayTime = value;
    }

    public BoundedValue<Duration> GetHoldTime()
    {
        return _holdTime;
    }
    public void SetHoldTime(BoundedValue<Duration> value)
    {
        _holdTime = value;
    }

    public SweepParameter<Duration> GetPulseDurationSweep()
    {
        return _pulseDurationSweep;
    }
    public void SetPulseDurationSweep(SweepParameter<Duration> value)
    {
        _pulseDurationSweep = value;
    }

    public BoundedValue<ushort> GetSampleCount()
    {
        return _sampleCount;
    }
    public void SetSampleCount(BoundedValue<ushort> value)
    {
        _sampleCount = value;
    }

    /// <summary>
    /// Builds a new array on each call, in a fixed order: baseline, current sweep, delay, hold,
    /// pulse-duration sweep, sample count.
    /// </summary>
    public ITypeQuery[] GetChannels()
    {
        ITypeQuery[] channels = new ITypeQuery[6];
        channels[0] = CurrentBaseline();
        channels[1] = CurrentSweep();
        channels[2] = GetDelayTime();
        channels[3] = GetHoldTime();
        channels[4] = GetPulseDurationSweep();
        channels[5] = GetSampleCount();
        return channels;
    }

    /// <summary>
    /// Reads the stop flag only through its side effect, so AdvanceStep depends on this method
    /// having been called for the current index.
    /// </summary>
    public ElectricCurrent CalculateCurrentStep()
    {
        if (!CurrentSweep().IsSweepEnabled())
        {
            stop = true;
            return CurrentSweep().GetValue();
        }
        ElectricCurrent step;
        if (CurrentSweep().GetSweepKind() == SweepType.Logarithmic)
        {
            ElectricCurrent lower = CurrentSweep().GetLowerBound();
            // The logarithmic point is lower × 10^(index/step), with both operands cast to float.
            // For example, lower 5000 mA, step 10 and index 10 give 50000 mA.
            step = ElectricCurrent.FromMilliamperes(lower.Milliamperes * Math.Pow(10d, (float)index / (float)CurrentSweep().GetStep()));
        }
        else
        {
            // The linear point is lower + index × (upper − lower)/(step − 1). For example, 5 A to
            // 500 A with step 4 gives 5, 170, 335 and 500 A for indexes 0 to 3.
            step = CurrentSweep().GetLowerBound() + index * ((CurrentSweep().GetUpperBound() - CurrentSweep().GetLowerBound()) / (double)(CurrentSweep().GetStep() - 1L));
        }
        // When the point reaches or passes the bound, the bound itself is returned and stop is
        // set, so the last point never overshoots.
        if (step >= CurrentSweep().GetUpperBound())
        {
            stop = true;
            return CurrentSweep().GetUpperBound();
        }
        return step;
    }

    public ElectricCurrent GetCurrentValue()
    {
        return CurrentBaseline().GetValue();
    }

    public Duration CalculateDurationStep()
    {
        if (!GetPulseDurationSweep().IsSweepEnabled())
        {
            stop_delay = true;
            return GetPulseDurationSweep().GetValue();
        }
        Duration step;
        if (GetPulseDurationSweep().GetSweepKind() == SweepType.Logarithmic)
        {
            Duration lower = GetPulseDurationSweep().GetLowerBound();
            // Same logarithmic formula as the current sweep, computed in nanoseconds from
            // index_duration.
            step = Duration.FromNanoseconds(lower.Nanoseconds * Math.Pow(10d, (float)index_duration / (float)GetPulseDurationSweep().GetStep()));
        }
        else
        {
            // Linear example: 200 ns to 80000 ns with step 5 gives 200 + 2 × 19950 = 40100 ns at
            // index 2.
            step = GetPulseDurationSweep().GetLowerBound() + index_duration * ((GetPulseDurationSweep().GetUpperBound() - GetPulseDurationSweep().GetLowerBound()) / (double)(GetPulseDurationSweep().GetStep() - 1L));
        }
        if (step >= GetPulseDurationSweep().GetUpperBound())
        {
            stop_delay = true;
            return GetPulseDurationSweep().GetUpperBound();
        }
        return step;
    }

    public Duration GetDelayValue()
    {
        return GetDelayTime().GetValue();
    }

    public Duration GetHoldValue()
    {
        return GetHoldTime().GetValue();
    }

    /// <summary>
    /// For device types outside this list the limit is zero, and Send copies that zero into the
    /// start and step values.
    /// </summary>
    public ElectricCurrent GetCurrentLimit()
    {
        switch (GetDeviceType())
        {
            case LSDeviceType.LSP_8:
            case LSDeviceType.LSP_40:
            case LSDeviceType.LSP_200:
            case LSDeviceType.LSP_1000:
            case LSDeviceType.LSP_JR:
            case LSDeviceType.LSP_RS:
                return SlammerDevice3.GetMaxCurrentForDevice(GetDeviceType());
        }
        return ElectricCurrent.Zero;
    }

    /// <summary>
    /// Returns true only when both sweeps have reported their end. Any other call moves one index
    /// forward and returns false. The flags it tests are set by the Calculate methods, so each call
    /// should follow a calculation for the current indexes.
    /// </summary>
    public bool AdvanceStep()
    {
        if (!stop_delay)
        {
            // With a port value of 64, indexes are skipped while the device-clamped duration stays
            // the same as the previous one. This prevents the same effective pulse from being
            // repeated. The loop also ends when CalculateDurationStep sets stop_delay at the upper
            // bound.
            if (GetPort() == 64)
            {
                Duration previous = SlammerDevice3.ClampDuration(GetDeviceType(), CalculateDurationStep());
                do
                {
                    index_duration++;
                    if (SlammerDevice3.ClampDuration(GetDeviceType(), CalculateDurationStep()) != previous)
                    {
                        break;
                    }
                } while (!stop_delay);
            }
            else
            {
                index_duration++;
            }
            return false;
        }
        // The duration sweep restarts from index zero for each new current point, giving a nested
        // sweep.
        index_duration = 0;
        stop_delay = false;
        if (!stop)
        {
            index++;
            return false;
        }
        // Nothing is reset here; ResetSweep must be called before stepping again.
        return true;
    }

    public void ResetSweep()
    {
        stop = false;
        stop_delay = false;
        index = 0;
        index_duration = 0;
    }

    /// <summary>
    /// Returns true when either the current sweep or the pulse-duration sweep is enabled.
    /// </summary>
    public bool IsSweepComplete()
    {
        if (CurrentSweep().IsSweepEnabled())
        {
            return true;
        }
        return GetPulseDurationSweep().IsSweepEnabled();
    }

    /// <summary>
    /// True only once both stop flags are set.
    /// </summary>
    public bool IsDurationDone()
    {
        if (!stop)
        {
            return false;
        }
        return stop_delay;
    }

    /// <summary>
    /// Builds the copy with the constructor's own parameter objects, then copies each setting into
    /// them with CopyFrom. The stepping indexes and stop flags are not carried over, so the copy
    /// starts a fresh sweep.
    /// </summary>
    public IDeviceConnection Duplicate()
    {
        SweepController other = new SweepController();
        other.response = response;
        other.SetActive(IsActive());
        other.SetPort(GetPort());
        other.SetDeviceType(GetDeviceType());
        other.SetAddress(GetAddress());
        other.CurrentSweep().CopyFrom(CurrentSweep());
        other.CurrentBaseline().CopyFrom(CurrentBaseline());
        other.GetDelayTime().CopyFrom(GetDelayTime());
        other.GetHoldTime().CopyFrom(GetHoldTime());
        other.GetPulseDurationSweep().CopyFrom(GetPulseDurationSweep());
        other.GetSampleCount().CopyFrom(GetSampleCount());

        return other;
    }

    /// <summary>
    /// Writes tag/value string pairs, then lets five parameters write their own named entries. The
    /// record ends with an empty string. A null address is written as empty so the writer never
    /// receives null. This layout is not the one Read expects; Read pairs with Write.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        writer.Write(StringResolver.GetString(-1079744585));
        writer.Write(GetPort().ToString());
        writer.Write(StringResolver.GetString(-1079744697));
        writer.Write(GetDeviceType().ToString());
        writer.Write(StringResolver.GetString(-1079744682));
        writer.Write(GetAddress() ?? string.Empty);
        CurrentSweep().WriteNamedValue(StringResolver.GetString(-1079744627), writer);
        CurrentBaseline().WriteNamedValue(StringResolver.GetString(-1079744799), writer);
        GetDelayTime().WriteNamedValue(StringResolver.GetString(-1079744669), writer);
        GetHoldTime().WriteNamedValue(StringResolver.GetString(-1079743508), writer);
        GetPulseDurationSweep().WriteNamedValue(StringResolver.GetString(-1079743490), writer);
        writer.Write(string.Empty);
    }

    /// <summary>
    /// Fields must be read in exactly the order Write emits them: port, device type, response,
    /// active, then the six parameters. Any change to one method needs the same change in the
    /// other.
    /// </summary>
    public void Read(BinaryReader reader, int index)
    {
        SetPort(reader.ReadInt32());
        SetDeviceType((LSDeviceType)reader.ReadInt32());
        response = reader.ReadBoolean();
        SetActive(reader.ReadBoolean());
        CurrentSweep().ReadFrom(reader);
        CurrentBaseline().ReadFrom(reader);
        GetDelayTime().ReadFrom(reader);
        GetHoldTime().ReadFrom(reader);
        GetPulseDurationSweep().ReadFrom(reader);
        GetSampleCount().ReadFrom(reader);
    }

    /// <summary>
    /// The device type is written as an int, and Read casts it back the same way.
    /// </summary>
    public void Write(BinaryWriter write)
    {
        write.Write(GetPort());
        write.Write((int)GetDeviceType());
        write.Write(response);
        write.Write(IsActive());

        CurrentSweep().WriteTo(write);
        CurrentBaseline().WriteTo(write);
        GetDelayTime().WriteTo(write);
        GetHoldTime().WriteTo(write);
        GetPulseDurationSweep().WriteTo(write);
        GetSampleCount().WriteTo(write);
    }

    /// <summary>
    /// Stores the port value and device type first, because GetCurrentLimit and AdvanceStep read
    /// them later. The result only reports whether count is non-negative.
    /// </summary>
    public bool Send(int count, LSDeviceType baudRate, byte numberChannel, PowerModuleReading setting)
    {
        SetPort(count);
        SetDeviceType(baudRate);

        if (count == 64)
        {
            // With a non-zero primary current, the sweep runs from 1% of it up to it. For example,
            // 200 A gives 2 A to 200 A, and the baseline runs from zero to 200 A.
            if (setting != null && setting.GetPrimaryCurrent() != ElectricCurrent.Zero)
            {
                ElectricCurrent primary = setting.GetPrimaryCurrent();
                CurrentSweep().SetRange(ElectricCurrent.FromMilliamperes(primary.Milliamperes * 0.01), setting.GetPrimaryCurrent());
                CurrentBaseline().SetRange(ElectricCurrent.Zero, setting.GetPrimaryCurrent());
            }
            else
            {
                // Without a reading, the per-device current values are scaled by the channel
                // count. For example, 2 channels double both bounds.
                CurrentSweep().SetRange(SlammerDevice3.GetCurrentLimitForDevice(baudRate) * (double)numberChannel, SlammerDevice3.GetCurrentStepForDevice(baudRate) * (double)numberChannel);
                CurrentBaseline().SetRange(ElectricCurrent.Zero, SlammerDevice3.GetCurrentStepForDevice(baudRate) * (double)numberChannel);
            }

            response = true;
            GetDelayTime().SetRange(SlammerDevice3.ShortDuration, SlammerDevice3.MediumDuration);
            GetHoldTime().SetRange(SlammerDevice3.LongDuration, SlammerDevice3.PulseDuration);
            GetPulseDurationSweep().SetRange(SlammerDevice3.GetDurationForDevice(baudRate), SlammerDevice3.ReferenceDuration);

        }
        else
        {
            // For any other port value, fixed ranges are used: delay 10 µs to 2.4 ms, hold 10 µs
            // to 10 s, pulse 200 ns to 80 µs, and current 5 A to 500 A.
            response=false;
            GetDelayTime().SetRange(Duration.FromMicroseconds(10), Duration.FromMilliseconds(2.4));
            GetHoldTime().SetRange(Duration.FromMicroseconds(10), Duration.FromSeconds(10));
            GetPulseDurationSweep().SetRange(Duration.FromNanoseconds(200), Duration.FromMicroseconds(80));
            CurrentSweep().SetRange(ElectricCurrent.FromAmperes(5), ElectricCurrent.FromAmperes(500));
            CurrentBaseline().SetRange(ElectricCurrent.Zero, ElectricCurrent.FromAmperes(5));
        }
        // Applied after the ranges for both branches, so the device's current limit overrides
        // whatever start and step values were there.
        CurrentSweep().Query().StartValue = GetCurrentLimit();
        CurrentSweep().Query().StepValue = GetCurrentLimit();

        CurrentBaseline().Query().StartValue = GetCurrentLimit();
        CurrentBaseline().Query().StepValue = GetCurrentLimit();

        GetSampleCount().SetRange(1, 1000);

        return count >= 0;
    }

    /// <summary>
    /// Returns at once if it has already run. Otherwise it sets the flag and drops the references
    /// to the current sweep, baseline, delay, hold and pulse-duration parameters, after which their
    /// accessors return null.
    /// </summary>
    public void Dispose()
    {
        if (IsOpen())
        {
            return;
        }
        SignalAborted(true);
        SetCurrentSweep(null);
        SetCurrentBaseline(null);
        SetDelayTime(null);
        SetHoldTime(null);
        SetPulseDurationSweep(null);
    }
}
