/*
 * Holds the settings of one sweep-capable output: two current values, a frequency sweep, a duty
 * ratio sweep, a pulse duration and a sample count, each in its own container that knows how to
 * read and write its value. A caller walks a two-level sweep by calling NextFrequency and
 * NextRatio to get the current point and then Step to advance, with frequency as the inner loop
 * and ratio as the outer. IsPointReached and the return value of Step signal the end of the grid,
 * and ResetSweep restarts it. Send fills the ranges for a given port number and device type, Write
 * and Read move the settings as binary in one fixed order, and Save writes a labelled text form.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

using UnitsNet;

/// <summary>
/// The six containers are created in the constructor, and Dispose sets them to null, so every
/// member that reaches through the getters needs them set.
/// </summary>
public sealed class SweepSettings2 : IDeviceConnection, IDisposable, ISerializableRecord
{
    /// <summary>
    /// Ratio step
    /// </summary>
    private int mnStep = 0;

    /// <summary>
    /// Frequency step
    /// </summary>
    private int mnHFrequencyStep = 0;

    /// <summary>
    /// Height increment flag - True means the frequency sweep reached its end
    /// </summary>
    private bool mbIsHeightIncrementing = false;

    /// <summary>
    /// Ratio increment flag - True means the ratio sweep reached its end
    /// </summary>
    private bool mbIsRatioIncrementing = false;

    /// <summary>
    /// Enable flag
    /// </summary>
    public bool IsActive = false;

    /// <summary>
    /// Supported channel
    /// </summary>
    private int mnSupportedChannel;
    /// <summary>
    /// Get supported channel
    /// </summary>
    /// <returns></returns>
    public int GetPort() => mnSupportedChannel;
    /// <summary>
    /// Set supported channel
    /// </summary>
    /// <param name="value"></param>
    public void SetPort(int value)
    {
        // Only stores the number. Send also sets it, and there the value 64 selects the active
        // branch.
        mnSupportedChannel = value;
    }

    /// <summary>
    /// Device Type
    /// </summary>
    private LibSlammer.LSDeviceType mlsDeviceType;
    /// <summary>
    /// Get device type
    /// </summary>
    /// <returns></returns>
    public LibSlammer.LSDeviceType GetDeviceType() => mlsDeviceType;
    /// <summary>
    /// Set device type
    /// </summary>
    /// <param name="value"></param>
    public void SetDeviceType(LibSlammer.LSDeviceType value)
    {
        // Send, ComputeCurrentLimit and Write read this value, and it decides which device lookup
        // ComputeCurrentLimit uses.
        mlsDeviceType = value;
    }

    /// <summary>
    /// Frame name
    /// </summary>
    private string msFrameName;
    /// <summary>
    /// Get frame name
    /// </summary>
    /// <returns></returns>
    public string GetAddress() => msFrameName;
    /// <summary>
    /// Set frame name
    /// </summary>
    /// <param name="value"></param>
    public void SetAddress(string value)
    {
        // Save writes this value as text, and Duplicate copies it, but Write and Read do not carry
        // it.
        msFrameName = value;
    }

    /// <summary>
    /// Is disposed?
    /// </summary>
    private bool mbDisposed = false;
    /// <summary>
    /// Get is disposed?
    /// </summary>
    /// <returns></returns>
    public bool IsOpen() => mbDisposed;
    /// <summary>
    /// Set is disposed
    /// </summary>
    /// <param name="value"></param>
    private void SetIsDisposed(bool value)
    {
        // Only Dispose sets this flag. IsOpen returns the same flag, so it reads true after
        // Dispose, and Dispose uses it to return early on a second call.
        mbDisposed = value;
    }

    /// <summary>
    /// Get type name
    /// </summary>
    /// <returns></returns>
    public string GetTypeName() => StringResolver.GetString(-1079745062);
    /// <summary>
    /// Returns the same resolved string as GetTypeName.
    /// </summary>
    public string GetName() => GetTypeName();

    /// <summary>
    /// Peak value container
    /// </summary>
    private BoundedValue<ElectricCurrent> mPeakValueContainer;
    /// <summary>
    /// Background value container
    /// </summary>
    private BoundedValue<ElectricCurrent> mBackValueContainer;
    /// <summary>
    /// high frequency container
    /// </summary>
    private SweepParameter<Frequency> mHFrequencyContainer;
    /// <summary>
    /// Saturation duty container
    /// </summary>
    private SweepParameter<Ratio> mRatioContainer;
    /// <summary>
    /// Width container
    /// </summary>
    private BoundedValue<Duration> mWidthContainer;
    /// <summary>
    /// Saturation width container
    /// </summary>
    private BoundedValue<ushort> mSaturaWidthContainer;

    /// <summary>
    /// These accessors use the field that the constructor fills with the first current container.
    /// GetChannels puts it at index 1.
    /// </summary>
    public BoundedValue<ElectricCurrent> GetLowCurrent() => mPeakValueContainer;
    public void SetLowCurrent(BoundedValue<ElectricCurrent> value)
    {
        mPeakValueContainer = value;
    }
    /// <summary>
    /// This container comes first in GetChannels but second in Write, Read and Save.
    /// </summary>
    public BoundedValue<ElectricCurrent> GetHighCurrent() => mBackValueContainer;
    public void SetHighCurrent(BoundedValue<ElectricCurrent> value)
    {
        mBackValueContainer = value;
    }
    /// <summary>
    /// NextFrequency reads its bounds, step count, active flag and sweep kind from this container
    /// on every call.
    /// </summary>
    public SweepParameter<Frequency> GetFrequencySweep() => mHFrequencyContainer;
    public void SetFrequencySweep(SweepParameter<Frequency> value)
    {
        mHFrequencyContainer = value;
    }
    /// <summary>
    /// NextRatio reads its bounds, step count and active flag from this container, and it always
    /// spaces points linearly whatever kind is set.
    /// </summary>
    public SweepParameter<Ratio> GetRatioSweep() => mRatioContainer;
    public void SetRatioSweep(SweepParameter<Ratio> value)
    {
        mRatioContainer = value;
    }
    public BoundedValue<Duration> GetDurationSetting() => mWidthContainer;
    public void SetDurationSetting(BoundedValue<Duration> value)
    {
        mWidthContainer = value;
    }
    public BoundedValue<ushort> GetSampleCount() => mSaturaWidthContainer;
    /// <summary>
    /// Send later calls SetRange on this container with 1 and 1000.
    /// </summary>
    public void SetSampleCount(BoundedValue<ushort> value)
    {
        mSaturaWidthContainer = value;
    }


    /// <summary>
    /// Frame constructor
    /// </summary>
    public SweepSettings2()
    {
        // Each container gets a reader and writer pair that stores the quantity as one double in a
        // fixed unit, here amperes. Read and Write depend on these pairs to round-trip, so
        // changing a unit here changes how existing binary data is read.
        BoundedValue<ElectricCurrent> lPeakValue = new BoundedValue<ElectricCurrent>()
        {
            ReadValue = (BinaryReader ls) => { return ElectricCurrent.FromAmperes(ls.ReadDouble()); },
            WriteValue = (BinaryWriter ls, ElectricCurrent nvalue) => { ls.Write(nvalue.Amperes); }
        };
        // The title uses the same resolved string that Save later passes as this container's
        // label.
        lPeakValue.SetUnit(new SweepSettings()
        {
            PointCount = 2,
            SampleCount = 1000,
            MaxValue = 5000,
            EndValue = 10000,
            StepSize = 5000,
            StartValue = 5,
            StartFrequency = 5000,
            IsDirty = true,
            Title = StringResolver.GetString(-1079744627)
        });
        SetLowCurrent(lPeakValue);

        BoundedValue<ElectricCurrent> lBackValue = new BoundedValue<ElectricCurrent>()
        {
            ReadValue = (BinaryReader ls) => { return ElectricCurrent.FromAmperes(ls.ReadDouble()); },
            WriteValue = (BinaryWriter ls, ElectricCurrent nvalue) => { ls.Write(nvalue.Amperes); }
        };
        lBackValue.SetUnit(new SweepSettings()
        {
            SampleCount = 1000,
            MaxValue = 80,
            StepSize = 5,
            IsDirty = true,
            Title = StringResolver.GetString(-1079744799)
        });
        SetHighCurrent(lBackValue);

        // Frequency is stored in hertz. The sweep is made active and logarithmic between 5 kHz and
        // 900 kHz, so by default NextFrequency starts at 5 kHz. Send calls SetRange on this
        // container afterwards.
        SweepParameter<Frequency> lFrequency = new SweepParameter<Frequency>()
        {
            ReadValue = (BinaryReader ls) => { return Frequency.FromHertz(ls.ReadDouble()); },
            WriteValue = (BinaryWriter ls, Frequency nvalue) => { ls.Write(nvalue.Hertz); }
        };
        lFrequency.SetUnit(new SweepSettings()
        {
            PointCount = 1,
            IsAutoRange = true,
            SampleCount = 2d,
            MaxValue = 100,
            StepSize = 100,
            StepValue = 10000000000L,
            StartValue = 0.1,
            StartFrequency = 1m,
            Output = ExpandMode.Expanded,
            Title = StringResolver.GetString(-1079763846)
        });
        lFrequency.SetLowerBound(Frequency.FromKilohertz(5));
        lFrequency.SetUpperBound(Frequency.FromMegahertz(0.9));
        lFrequency.SetActive(true);
        lFrequency.SetSweepKind(LibSlammer.SweepType.Logarithmic);
        SetFrequencySweep(lFrequency);

        // Ratio is stored as percent, with bounds of 20% to 80%, and it is set active. The sweep
        // kind is set to logarithmic, but NextRatio does not read it.
        SweepParameter<Ratio> lRatio = new SweepParameter<Ratio>()
        {
            ReadValue = (BinaryReader ls) => { return Ratio.FromPercent(ls.ReadDouble()); },
            WriteValue = (BinaryWriter ls, Ratio nvalue) => { ls.Write(nvalue.Percent); }
        };
        lRatio.SetUnit(new SweepSettings()
        {
            PointCount = 2,
            SampleCount = 2,
            StepSize = 100,
            StepValue = 0.01,
            IsRunning = true,
            Output = ExpandMode.Expanded,
            StartValue = 0.1,
            Title = StringResolver.GetString(-1079744981)
        });
        lRatio.SetUpperBound(Ratio.FromPercent(80));
        lRatio.SetLowerBound(Ratio.FromPercent(20));
        lRatio.SetActive(true);
        lRatio.SetSweepKind(LibSlammer.SweepType.Logarithmic);
        SetRatioSweep(lRatio);

        // Duration is stored in microseconds, so the 2.4 ms default set below is written as 2400.
        BoundedValue<Duration> lWidth = new BoundedValue<Duration>()
        {
            ReadValue = (BinaryReader ls) => { return Duration.FromMicroseconds(ls.ReadDouble()); },
            WriteValue = (BinaryWriter ls, Duration nvalue) => { ls.Write(nvalue.Microseconds); }
        };
        lWidth.SetUnit(new SweepSettings()
        {
            PointCount = 9,
            IsAutoRange = true,
            MaximumLevel = 30,
            SampleCount = 2,
            MaxValue = 80,
            EndValue = 100,
            StepSize = 5,
            StepValue = 0.01,
            StartFrequency = 2,
            Title = StringResolver.GetString(-1079744611),
            ShowPlot = false
        });
        lWidth.SetValue(Duration.FromMilliseconds(2.4));
        SetDurationSetting(lWidth);

        // The sample count is a ushort written as two raw bytes, with no unit conversion.
        BoundedValue<ushort> lSaturaWidth = new BoundedValue<ushort>()
        {
            ReadValue = (BinaryReader ls) => { return ls.ReadUInt16(); },
            WriteValue = (BinaryWriter ls, ushort nvalue) => { ls.Write(nvalue); }
        };
        lSaturaWidth.SetUnit(new SweepSettings()
        {
            MaximumLevel = 30,
            SampleCount = 1000,
            MaxValue = 80,
            EndValue = 100,
            StepSize = 5,
            StepValue = 1,
            StartFrequency = 2,
            Title = StringResolver.GetString(-1079744965),
            ShowPlot = false,
            LogProgress = false
        });
        SetSampleCount(lSaturaWidth);
    }

    /// <summary>
    /// Return the supported containers
    /// </summary>
    /// <returns></returns>
    public ITypeQuery[] GetChannels()
    {
        // The order is high current, low current, frequency, ratio, duration, sample count. This
        // differs from the order in Write and Read, so callers that index the array must use this
        // one.
        ITypeQuery[] Ret = new ITypeQuery[6];
        Ret[0] = GetHighCurrent();
        Ret[1] = GetLowCurrent();
        Ret[2] = GetFrequencySweep();
        Ret[3] = GetRatioSweep();
        Ret[4] = GetDurationSetting();
        Ret[5] = GetSampleCount();

        return Ret;
    }

    /// <summary>
    /// Return a copy of this frame
    /// </summary>
    /// <returns></returns>
    public IDeviceConnection Duplicate()
    {
        // The copy starts from constructor defaults, then takes the active flag, port, device
        // type, address and each container's content through CopyFrom. Its step counters and end
        // flags start at zero and its disposed flag at false, whatever the state of this instance.
        SweepSettings2 Ret = new SweepSettings2();
        Ret.IsActive = IsActive;
        Ret.SetPort(GetPort());
        Ret.SetDeviceType(GetDeviceType());
        Ret.SetAddress(GetAddress());

        Ret.GetLowCurrent().CopyFrom(GetLowCurrent());
        Ret.GetHighCurrent().CopyFrom(GetHighCurrent());
        Ret.GetFrequencySweep().CopyFrom(GetFrequencySweep());
        Ret.GetRatioSweep().CopyFrom(GetRatioSweep());
        Ret.GetDurationSetting().CopyFrom(GetDurationSetting());
        Ret.GetSampleCount().CopyFrom(GetSampleCount());

        return Ret;
    }

    /// <summary>
    /// Get the electric current
    /// </summary>
    /// <returns></returns>
    public ElectricCurrent ReadLowCurrent() => GetLowCurrent().GetValue();
    /// <summary>
    /// Get the electric current
    /// </summary>
    /// <returns></returns>
    public ElectricCurrent ReadHighCurrent() => GetHighCurrent().GetValue();
    /// <summary>
    /// Get the Frequency
    /// </summary>
    /// <returns></returns>
    public Frequency NextFrequency()
    {
        // An inactive frequency sweep yields its stored value and marks the inner loop finished at
        // once, so the next Step moves straight on to the ratio sweep.
        if (!GetFrequencySweep().IsActive())
        {
            mbIsHeightIncrementing = true;
            return GetFrequencySweep().GetValue();
        }

        Frequency nFqy;
        // Logarithmic spacing is the lower bound times 10 to the power step / GetStep(), with the
        // division done in float. With a 5 kHz lower bound and a GetStep() of 10, step 0 gives 5
        // kHz, step 10 gives 50 kHz and step 20 gives 500 kHz, so GetStep() acts as steps per
        // decade.
        if (GetFrequencySweep().GetSweepKind() == LibSlammer.SweepType.Logarithmic)
        {
            Frequency lFy = GetFrequencySweep().GetLowerBound();
            nFqy = Frequency.FromHertz(lFy.Hertz * Math.Pow(10, (double)((float)mnHFrequencyStep / (float)GetFrequencySweep().GetStep())));
        }
        else
        {
            // Linear spacing splits the range into GetStep() - 1 equal gaps, so step 0 hits the
            // lower bound and step GetStep() - 1 hits the upper bound.
            nFqy = GetFrequencySweep().GetLowerBound() + (double)mnHFrequencyStep * ((GetFrequencySweep().GetUpperBound() - GetFrequencySweep().GetLowerBound()) / (double)(GetFrequencySweep().GetStep() - 1L));
        }

        // A value at or above the upper bound is clamped to that bound and sets the end flag,
        // which Step reads to wrap the inner loop. With the constructor bounds, a logarithmic
        // point past 900 kHz returns exactly 900 kHz.
        if (nFqy >= GetFrequencySweep().GetUpperBound())
        {
            mbIsHeightIncrementing = true;
            return GetFrequencySweep().GetUpperBound();
        }

        return nFqy;
    }
    /// <summary>
    /// Get Saturation Ratio
    /// </summary>
    /// <returns></returns>
    public Ratio NextRatio()
    {
        // An inactive ratio sweep returns its stored value and marks the outer loop finished, so
        // one pass over the frequencies ends the grid.
        if (!GetRatioSweep().IsActive())
        {
            mbIsRatioIncrementing = true;
            return GetRatioSweep().GetValue();
        }

        // This calculation is always linear. With bounds of 20% to 80% and a GetStep() of 4, steps
        // 0 to 3 give 20%, 40%, 60% and 80%, and the last point equals the upper bound and sets
        // the end flag.
        Ratio Ret = GetRatioSweep().GetLowerBound() + (double)mnStep * ((GetRatioSweep().GetUpperBound() - GetRatioSweep().GetLowerBound()) / (double)(GetRatioSweep().GetStep() - 1L));
        if (Ret >= GetRatioSweep().GetUpperBound())
        {
            mbIsRatioIncrementing = true;
            return GetRatioSweep().GetUpperBound();
        }

        return Ret;
    }
    /// <summary>
    /// Get device max output current
    /// </summary>
    /// <returns></returns>
    public ElectricCurrent ComputeCurrentLimit()
    {
        // The six listed device types take their limit from SlammerDevice3, and every other value
        // returns zero. Send stores the result as the step value of the low-current container.
        switch (GetDeviceType())
        {
            case LibSlammer.LSDeviceType.LSP_40:
            case LibSlammer.LSDeviceType.LSP_8:
            case LibSlammer.LSDeviceType.LSP_200:
            case LibSlammer.LSDeviceType.LSP_1000:
            case LibSlammer.LSDeviceType.LSP_JR:
            case LibSlammer.LSDeviceType.LSP_RS:
                return SlammerDevice3.GetMaxCurrentForDevice(GetDeviceType());
            default:
                return ElectricCurrent.Zero;
        }
    }
    /// <summary>
    /// Step next
    /// Return true to stop next step
    /// </summary>
    /// <returns></returns>
    public bool Step()
    {
        // While the frequency end flag is clear, only the frequency index advances. Only
        // NextFrequency sets that flag, so Step alone never leaves the inner loop.
        if (!mbIsHeightIncrementing)
        {
            mnHFrequencyStep += 1;
            return false;
        }
        else
        {
            // After the frequency end is reached, the inner index and flag reset, so the next
            // NextFrequency call starts again from the lower bound.
            mnHFrequencyStep = 0;
            mbIsHeightIncrementing = false;
        }

        // The ratio index advances by one for each full frequency pass. When the ratio end flag is
        // also set, both indices and flags return to zero and the method returns true. For
        // example, three frequency points and two ratio points give five false returns and then
        // true.
        if (!mbIsRatioIncrementing)
        {
            mnStep += 1;
            return false;
        }
        else
        {
            mnStep = 0;
            mbIsRatioIncrementing = false;
        }

        return true;
    }
    /// <summary>
    /// Reset step set value
    /// </summary>
    public void ResetSweep()
    {
        // Clears both indices and both end flags, so the next NextFrequency and NextRatio calls
        // return the first grid point again.
        mbIsRatioIncrementing = false;
        mbIsHeightIncrementing = false;
        mnStep = 0;
        mnHFrequencyStep = 0;
    }
    /// <summary>
    /// Is any sweep enabled?
    /// </summary>
    /// <returns></returns>
    public bool IsSweepFinished()
    {
        // Returns true when either the frequency sweep or the ratio sweep is active, and false
        // only when both are inactive. It does not look at the step counters or the end flags.
        if (GetFrequencySweep().IsActive())
            return true;

        return GetRatioSweep().IsActive();
    }
    /// <summary>
    /// Have both sweeps reached their end?
    /// </summary>
    /// <returns></returns>
    public bool IsPointReached()
    {
        // True only when both end flags are set, which happens on the last grid point before Step
        // clears them.
        if (!mbIsRatioIncrementing)
            return false;

        return mbIsHeightIncrementing;
    }
    /// <summary>
    /// Save to binary writer
    /// </summary>
    /// <param name="ls"></param>
    public void Save(System.IO.BinaryWriter ls)
    {
        // In the text form, each plain value is preceded by a resolved label string and written
        // with ToString. The four current and sweep containers write their own labelled entries
        // through WriteNamedValue.
        ls.Write(StringResolver.GetString(-1079744585));
        ls.Write(GetPort().ToString());
        ls.Write(StringResolver.GetString(-1079744697));
        ls.Write(GetDeviceType().ToString());
        ls.Write(StringResolver.GetString(-1079744682));
        ls.Write(GetAddress().ToString());
        GetLowCurrent().WriteNamedValue(StringResolver.GetString(-1079744627), ls);
        GetHighCurrent().WriteNamedValue(StringResolver.GetString(-1079744799), ls);
        GetFrequencySweep().WriteNamedValue(StringResolver.GetString(-1079763846), ls);
        GetRatioSweep().WriteNamedValue(StringResolver.GetString(-1079745055), ls);
        ls.Write(StringResolver.GetString(-1079745034));
        ls.Write(GetDurationSetting().GetValue().ToString());
        ls.Write(StringResolver.GetString(-1079745147));
        ls.Write(GetSampleCount().GetValue().ToString());
        // An empty string is written after all the labelled entries, as the last string of the
        // record.
        ls.Write(string.Empty);
    }
    /// <summary>
    ///  Save to firmware read value
    /// </summary>
    /// <param name="ls"></param>
    public void Write(System.IO.BinaryWriter ls)
    {
        // In the binary form, the port and device type go out as two Int32 values and the active
        // flag as one byte, followed by the six containers through their own writers. Read
        // consumes exactly this sequence, so the two methods must change together.
        ls.Write(GetPort());
        ls.Write((int)GetDeviceType());
        ls.Write(IsActive);
        GetLowCurrent().WriteTo(ls);
        GetHighCurrent().WriteTo(ls);
        GetFrequencySweep().WriteTo(ls);
        GetRatioSweep().WriteTo(ls);
        GetDurationSetting().WriteTo(ls);
        GetSampleCount().WriteTo(ls);
    }
    /// <summary>
    /// Load from firmware read value
    /// </summary>
    /// <param name="ls"></param>
    public void Read(System.IO.BinaryReader ls, Int32 nFormatVersion)
    {
        // Reads the fields in the same order that Write wrote them, with the device type cast back
        // from its integer.
        SetPort(ls.ReadInt32());
        SetDeviceType((LibSlammer.LSDeviceType)ls.ReadInt32());
        IsActive = ls.ReadBoolean();
        GetLowCurrent().ReadFrom(ls);
        GetHighCurrent().ReadFrom(ls);
        GetFrequencySweep().ReadFrom(ls);
        GetRatioSweep().ReadFrom(ls);
        GetDurationSetting().ReadFrom(ls);
        GetSampleCount().ReadFrom(ls);
    }
    /// <summary>
    /// Initialize Limits
    /// </summary>
    /// <returns></returns>
    public bool Send(int n, LibSlammer.LSDeviceType deviceType, byte ratio, PowerModuleReading configure)
    {
        // Sets the port and device type, then chooses ranges. Port 64 is the active case; any
        // other number marks the settings inactive and applies fixed ranges of 2 kHz to 1 MHz, 10%
        // to 90%, and 5 A to 500 A.
        ElectricCurrent mapped_min;
        SetPort(n);
        SetDeviceType(deviceType);

        if (n == 64)
        {
            // With a nonzero primary current from the reading, both current ranges run from one
            // percent of it up to it, so a 200 A primary gives 2 A to 200 A. A null reading or a
            // zero current falls back to the device values.
            if (configure != null && configure.GetPrimaryCurrent() != ElectricCurrent.Zero)
            {
                mapped_min = configure.GetPrimaryCurrent();
                GetLowCurrent().SetRange(ElectricCurrent.FromMilliamperes(mapped_min.Milliamperes * 0.01), configure.GetPrimaryCurrent());
                mapped_min = configure.GetPrimaryCurrent();
                GetHighCurrent().SetRange(ElectricCurrent.FromMilliamperes(mapped_min.Milliamperes * 0.01), configure.GetPrimaryCurrent());
            }
            else
            {
                // Both arguments come from per-device values in SlammerDevice3 multiplied by the
                // ratio byte, and the same pair is given to both current containers.
                GetLowCurrent().SetRange(SlammerDevice3.GetCurrentLimitForDevice(deviceType) * (double)ratio, SlammerDevice3.GetCurrentStepForDevice(deviceType) * (double)ratio);
                GetHighCurrent().SetRange(SlammerDevice3.GetCurrentLimitForDevice(deviceType) * (double)ratio, SlammerDevice3.GetCurrentStepForDevice(deviceType) * (double)ratio);
            }

            IsActive = true;
            GetFrequencySweep().SetRange(Frequency.FromHertz(100), Frequency.FromMegahertz(1));
            GetRatioSweep().SetRange(Ratio.FromPercent(10), Ratio.FromPercent(90));
        }
        else
        {
            IsActive = false;
            GetFrequencySweep().SetRange(Frequency.FromKilohertz(2), Frequency.FromMegahertz(1));
            GetRatioSweep().SetRange(Ratio.FromPercent(10), Ratio.FromPercent(90));
            GetLowCurrent().SetRange(ElectricCurrent.FromAmperes(5), ElectricCurrent.FromAmperes(500));
            GetHighCurrent().SetRange(ElectricCurrent.FromAmperes(5), ElectricCurrent.FromAmperes(500));
        }
        // The steps from here on run for every port number, after either branch.
        GetLowCurrent().Query().StepValue = ComputeCurrentLimit();
        GetSampleCount().SetRange(1, 1000);
        GetDurationSetting().SetRange(Duration.FromMicroseconds(20), Duration.FromMilliseconds(100));
        // The return value depends only on n: true for zero or more and false for a negative
        // number, even though all the settings above are applied in both cases.
        return n >= 0;
    }

    /// <summary>
    /// Dispose container
    /// </summary>
    public void Dispose()
    {
        // A second call returns at once because the disposed flag is already set.
        if (IsOpen()) return;
        SetIsDisposed(true);

        // Setting the containers to null leaves every getter returning null, so Read, Write, Save,
        // Send and the sweep methods need the instance not to be disposed.
        SetLowCurrent(null);
        SetHighCurrent(null);
        SetFrequencySweep(null);
        SetRatioSweep(null);
        SetDurationSetting(null);
        SetSampleCount(null);
    }
}
