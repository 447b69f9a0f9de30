using System;
using System.IO;
using LibSlammer;
using UnitsNet;

/// <summary>
/// Channel settings: two current limits and an excitation frequency sweep, plus port, device type
/// and address.
/// </summary>
public sealed class SweepChannel : IDeviceConnection, IDisposable, ISerializableRecord
{
    private int FrequencyStepIdx;
    private bool _stepStuck;
    private int _accessDevice;
    private LSDeviceType _deviceType;
    private bool _disposed;
    private BoundedValue<ElectricCurrent> currentOffset;
    private BoundedValue<ElectricCurrent> currentGain;
    private SweepParameter<Frequency> excitationFrequency;
    private bool Use_SteadyFrequency;
    private string _name = string.Empty;

    public SweepChannel()
    {
        // Currents are serialized as amperes in a double, so the stored unit stays fixed whatever
        // unit the value was set in.
        BoundedValue<ElectricCurrent> lowCurrent = new BoundedValue<ElectricCurrent>
        {
            ReadValue = reader => ElectricCurrent.FromAmperes(reader.ReadDouble()),
            WriteValue = (writer, value) => writer.Write(value.Amperes)
        };
        lowCurrent.SetUnit(new SweepSettings
        {
            PointCount = 2,
            SampleCount = 1000,
            MaxValue = 80,
            StepSize = 5,
            IsDirty = true,
            Title = StringResolver.GetString(-1079744627)
        });
        SetLowCurrent(lowCurrent);

        BoundedValue<ElectricCurrent> highCurrent = new BoundedValue<ElectricCurrent>
        {
            ReadValue = reader => ElectricCurrent.FromAmperes(reader.ReadDouble()),
            WriteValue = (writer, value) => writer.Write(value.Amperes)
        };
        // Same layout as the low current except IsReversed, which is what tells the two current
        // sweeps apart.
        highCurrent.SetUnit(new SweepSettings
        {
            PointCount = 2,
            SampleCount = 1000,
            MaxValue = 80,
            StepSize = 5,
            IsDirty = true,
            IsReversed = true,
            Title = StringResolver.GetString(-1079744799)
        });
        SetHighCurrent(highCurrent);

        SweepParameter<Frequency> frequency = new SweepParameter<Frequency>
        {
            ReadValue = reader => Frequency.FromHertz(reader.ReadDouble()),
            WriteValue = (writer, value) => writer.Write(value.Hertz)
        };
        frequency.SetUnit(new SweepSettings
        {
            PointCount = 1,
            IsAutoRange = true,
            SampleCount = 2d,
            MaxValue = 100,
            StepSize = 100,
            StepValue = 10000000000L,
            StartValue = 0.1,
            StartFrequency = 1,
            Output = ExpandMode.Expanded,
            IsRunning = true,
            Title = StringResolver.GetString(-1079763846)
        });
        // The frequency sweep starts active and logarithmic with ten steps per decade, capped at 1
        // MHz.
        frequency.SetUpperBound(Frequency.FromMegahertz(1));
        frequency.SetActive(true);
        frequency.SetStep(10L);
        frequency.SetSweepKind(SweepType.Logarithmic);
        SetFrequency(frequency);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetPort() { return _accessDevice; }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPort(int value) { _accessDevice = value; }

    [System.Runtime.CompilerServices.SpecialName]
    public LSDeviceType GetDeviceType() { return _deviceType; }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDeviceType(LSDeviceType value) { _deviceType = value; }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetAddress() { return _name; }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAddress(string value) { _name = value; }

    /// <summary>
    /// Returns the disposed flag, so true means the channel has been disposed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsOpen() { return _disposed; }

    private void SetDisposed(bool value) { _disposed = value; }

    public BoundedValue<ElectricCurrent> GetLowCurrent() { return currentOffset; }
    public void SetLowCurrent(BoundedValue<ElectricCurrent> value) { currentOffset = value; }

    public BoundedValue<ElectricCurrent> GetHighCurrent() { return currentGain; }
    public void SetHighCurrent(BoundedValue<ElectricCurrent> value) { currentGain = value; }

    public SweepParameter<Frequency> GetFrequency() { return excitationFrequency; }
    public void SetFrequency(SweepParameter<Frequency> value) { excitationFrequency = value; }

    public bool GetEnabled() { return Use_SteadyFrequency; }
    public void SetEnabled(bool value) { Use_SteadyFrequency = value; }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetTypeName() { return StringResolver.GetString(-1079744593); }
    public string GetName() => GetTypeName();

    /// <summary>
    /// Order is high current, low current, frequency.
    /// </summary>
    public ITypeQuery[] GetChannels()
    {
        ITypeQuery[] parameters = new ITypeQuery[3];
        parameters[0] = GetHighCurrent();
        parameters[1] = GetLowCurrent();
        parameters[2] = GetFrequency();
        return parameters;
    }

    public Frequency GetCurrentFrequency()
    {
        // With the sweep inactive a single fixed frequency is used and the step index is ignored.
        if (!GetFrequency().IsActive())
            return GetFrequency().GetValue();

        if (GetFrequency().GetSweepKind() == SweepType.Logarithmic)
        {
            var val = GetFrequency().GetLowerBound();
            // Ten steps per decade: from 1 kHz, step 10 gives 10 kHz and step 30 gives 1 MHz.
            var newVal = Frequency.FromHertz(val.Hertz * Math.Pow(10, (float)FrequencyStepIdx / (float)GetFrequency().GetStep()));
            if (newVal >= GetFrequency().GetUpperBound())
            {
                // Reaching the upper bound latches the sweep as finished until ResetStep, and the
                // bound itself is returned instead of an overshoot.
                _stepStuck = true;
                return GetFrequency().GetUpperBound();
            }
            return newVal;
        }

        // Linear spacing puts the first point on the lower bound and point Step-1 on the upper
        // bound; a Step of 1 divides by zero.
        return GetFrequency().GetLowerBound() + FrequencyStepIdx *
            ((GetFrequency().GetUpperBound() - GetFrequency().GetLowerBound()) / (double)(GetFrequency().GetStep() - 1));
    }

    public ElectricCurrent GetDeviceCurrent()
    {
        switch (GetDeviceType())
        {
            case LSDeviceType.LSP_8:
            case LSDeviceType.LSP_40:
            case LSDeviceType.LSP_200:
            case LSDeviceType.LSP_RS:
            case LSDeviceType.LSP_JR:
            case LSDeviceType.LSP_1000:
                // Only these listed models have a maximum current; any other type gives zero.
                return SlammerDevice3.GetMaxCurrentForDevice(GetDeviceType());
            default:
                return ElectricCurrent.Zero;
        }
    }

    public void AdvanceStep()
    {
        ++FrequencyStepIdx;
    }

    public void ResetStep()
    {
        // Resets only an active sweep; an inactive one keeps its index and latch.
        if (GetFrequency().IsActive())
        {
            _stepStuck = false;
            FrequencyStepIdx = 0;
        }
    }

    public bool IsSweepComplete()
    {
        if (_stepStuck)
            return true;
        // The linear sweep never sets the latch, so it ends once the computed frequency passes the
        // upper bound.
        return GetCurrentFrequency() > GetFrequency().GetUpperBound();
    }

    public bool HasFixedRange()
    {
        return GetFrequency().IsActive();
    }

    public bool Send(int dev, LSDeviceType type, byte modulation, PowerModuleReading parameters)
    {
        SetPort(dev);
        SetDeviceType(type);

        // Every call resets the frequency range to 1 kHz through 1 MHz, overwriting any loaded
        // range.
        GetFrequency().SetRange(
            Frequency.FromKilohertz(1),
            Frequency.FromMegahertz(1)
            );

        // Port 64 takes its limits from the power module reading or from the per-model tables;
        // other ports use fixed 5–500 A and 2.5–250 A.
        if (dev == 64)
        {
            if (parameters != null && parameters.GetPrimaryCurrent() != ElectricCurrent.Zero)
            {
                // The low floor is 1% of the primary current: 200 A primary gives 2 A to 200 A,
                // and the high range is half, 1 A to 100 A.
                GetLowCurrent().SetRange(
                    ElectricCurrent.FromMilliamperes(parameters.GetPrimaryCurrent().Milliamperes * 0.01),
                    parameters.GetPrimaryCurrent()
                    );
                GetHighCurrent().SetRange(
                    ElectricCurrent.FromMilliamperes(parameters.GetPrimaryCurrent().Milliamperes * 0.01) / 2d,
                    parameters.GetPrimaryCurrent() / 2d
                    );
            }
            else
            {
                // Model limit and step are scaled by the modulation byte, so a modulation of zero
                // gives a zero range.
                GetLowCurrent().SetRange(
                    SlammerDevice3.GetCurrentLimitForDevice(type) * (double)modulation,
                    SlammerDevice3.GetCurrentStepForDevice(type) * (double)modulation
                    );
                GetHighCurrent().SetRange(
                    SlammerDevice3.GetCurrentLimitForDevice(type) / 2d * (double)modulation,
                    SlammerDevice3.GetCurrentStepForDevice(type) / 2d * (double)modulation
                    );
            }
        }
        else
        {
            GetLowCurrent().SetRange(ElectricCurrent.FromAmperes(5), ElectricCurrent.FromAmperes(500));
            GetHighCurrent().SetRange(ElectricCurrent.FromAmperes(2.5), ElectricCurrent.FromAmperes(250));
        }

        GetLowCurrent().Query().StepValue = GetDeviceCurrent();
        GetHighCurrent().Query().StepValue = GetDeviceCurrent();

        // A port of zero or below sets everything above but still reports failure.
        return dev > 0;
    }

    public IDeviceConnection Duplicate()
    {
        SweepChannel newDevice = new SweepChannel();
        newDevice.SetPort(GetPort());
        newDevice.SetDeviceType(GetDeviceType());
        newDevice.SetAddress(GetAddress());

        // A new channel is built first so the copy begins from the constructor defaults, then each
        // parameter is overwritten.
        newDevice.GetLowCurrent().CopyFrom(GetLowCurrent());
        newDevice.GetHighCurrent().CopyFrom(GetHighCurrent());
        newDevice.GetFrequency().CopyFrom(GetFrequency());
        newDevice.SetEnabled(GetEnabled());

        return newDevice;
    }

    public void Save(BinaryWriter bw)
    {
        // Named text format: label/value string pairs, then named parameters, ending with an empty
        // string as terminator.
        bw.Write(StringResolver.GetString(-1079744585));
        bw.Write(GetPort().ToString());
        bw.Write(StringResolver.GetString(-1079744697));
        bw.Write(GetDeviceType().ToString());
        bw.Write(StringResolver.GetString(-1079744682));
        bw.Write(GetAddress().ToString());

        GetLowCurrent().WriteNamedValue(StringResolver.GetString(-1079744627), bw);
        GetHighCurrent().WriteNamedValue(StringResolver.GetString(-1079744799), bw);
        GetFrequency().WriteNamedValue(StringResolver.GetString(-1079763846), bw);

        bw.Write(string.Empty);
    }

    /// <summary>
    /// Binary format read back in field order; the field order must match Write exactly.
    /// </summary>
    public void Read(BinaryReader br, int version)
    {
        SetPort(br.ReadInt32());
        SetDeviceType((LSDeviceType)br.ReadInt32());
        SetAddress(br.ReadString());

        GetLowCurrent().ReadFrom(br);
        GetHighCurrent().ReadFrom(br);

        // A double stored between the currents and the frequency is read and discarded to stay in
        // step with the stream.
        br.ReadDouble();
        GetFrequency().ReadFrom(br);

        SetEnabled(br.ReadBoolean());
    }

    public void Write(BinaryWriter bw)
    {
        bw.Write(GetPort());
        bw.Write((int)GetDeviceType());
        bw.Write(GetAddress());

        GetLowCurrent().WriteTo(bw);
        GetHighCurrent().WriteTo(bw);
        GetHighCurrent().WriteTo(bw);

        GetFrequency().WriteTo(bw);
        bw.Write(GetEnabled());
    }

    public void Dispose()
    {
        // A second Dispose does nothing; afterwards the parameter getters return null.
        if (IsOpen())
            return;

        SetDisposed(true);

        SetLowCurrent(null);
        SetHighCurrent(null);
        SetFrequency(null);
    }
}
