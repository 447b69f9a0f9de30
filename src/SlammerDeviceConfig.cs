/*
 * Holds the settings for one pulse-source connection: a port number, a device type, an address
 * string, and two bounded sweep parameters, one for current and one for pulse length. The
 * constructor builds both parameters with their unit conversions and default sweep settings. Send
 * then sets their ranges from the port, device type and an optional module reading. Write and Read
 * move the same fields through a fixed binary order, while Save emits a labelled text form.
 */
using System;
using System.IO;
using LibSlammer;
using UnitsNet;

public sealed class SlammerDeviceConfig : IDeviceConnection, IDisposable, ISerializableRecord
{
    private int _deviceNumber;
    private LSDeviceType _deviceType;
    private string _serialNumber = string.Empty;
    private bool disposedValue;
    private BoundedValue<ElectricCurrent> _current;
    private BoundedValue<Duration> _pulseLength;

    public SlammerDeviceConfig()
    {
        // Current is stored in the binary stream as a double in amperes, so ReadValue and
        // WriteValue must use the same unit or saved values decode to the wrong magnitude.
        var current = new BoundedValue<ElectricCurrent>
        {
            ReadValue = br => ElectricCurrent.FromAmperes(br.ReadDouble()),
            WriteValue = (bw, val) => bw.Write(val.Amperes),
        };
        current.SetUnit(new SweepSettings
        {
            PointCount = 2,
            SampleCount = 1000,
            MaxValue = 80,
            StepSize = decimal.Zero,
            IsDirty = true,
            Title = StringResolver.GetString(-1079744627),
        });
        SetCurrentParameter(current);

        // Pulse length is stored as a double in microseconds, so both lambdas must agree on that
        // unit.
        var pulseLength = new BoundedValue<Duration>
        {
            ReadValue = br => Duration.FromMicroseconds(br.ReadDouble()),
            WriteValue = (bw, val) => bw.Write(val.Microseconds),
        };
        pulseLength.SetUnit(new SweepSettings
        {
            PointCount = 9,
            SampleCount = 2,
            IsAutoRange = true,
            StepValue = 0.01,
            StepSize = 100,
            IsDirty = true,
            Title = StringResolver.GetString(-1079744611),
            LogProgress = true,
        });
        SetDurationParameter(pulseLength);
    }

    public int GetPort()
    {
        return _deviceNumber;
    }

    public void SetPort(int value)
    {
        _deviceNumber = value;
    }

    public LSDeviceType GetDeviceType()
    {
        return _deviceType;
    }

    public void SetDeviceType(LSDeviceType value)
    {
        _deviceType = value;
    }

    public string GetAddress()
    {
        return _serialNumber;
    }

    public void SetAddress(string value)
    {
        _serialNumber = value;
    }

    public bool IsOpen()
    {
        return disposedValue;
    }

    private void SetDisposed(bool value)
    {
        disposedValue = value;
    }

    public BoundedValue<ElectricCurrent> GetCurrentParameter()
    {
        return _current;
    }

    public void SetCurrentParameter(BoundedValue<ElectricCurrent> value)
    {
        _current = value;
    }

    public BoundedValue<Duration> GetDurationParameter()
    {
        return _pulseLength;
    }

    public void SetDurationParameter(BoundedValue<Duration> value)
    {
        _pulseLength = value;
    }

    public string GetName()
    {
        return StringResolver.GetString(-1079744593);
    }

    public ElectricCurrent GetMaxCurrent()
    {
        // Only the six listed types get a device-specific maximum. Any other type yields zero,
        // which Send then assigns as the current step value.
        switch (GetDeviceType())
        {
            case LSDeviceType.LSP_8:
            case LSDeviceType.LSP_40:
            case LSDeviceType.LSP_200:
            case LSDeviceType.LSP_1000:
            case LSDeviceType.LSP_JR:
            case LSDeviceType.LSP_RS:
                return SlammerDevice3.GetMaxCurrentForDevice(GetDeviceType());
            default:
                return ElectricCurrent.Zero;
        }
    }

    public ITypeQuery[] GetChannels()
    {
        return new ITypeQuery[] { GetCurrentParameter(), GetDurationParameter() };
    }

    public bool Send(int deviceNumber, LSDeviceType deviceType, byte latchId, PowerModuleReading ldi)
    {
        SetPort(deviceNumber);
        SetDeviceType(deviceType);
        // On port 0x40 a module reading with a nonzero primary current sets the range from 1% of
        // it to all of it, so 200 A gives 2 A to 200 A. Without such a reading both ends are
        // multiplied by latchId, so a latchId of 0 gives a zero-to-zero range.
        if (deviceNumber == 0x40)
        {
            if (ldi != null && ldi.GetPrimaryCurrent() != ElectricCurrent.Zero)
            {
                ElectricCurrent limit = ldi.GetPrimaryCurrent();
                GetCurrentParameter().SetRange(ElectricCurrent.FromMilliamperes(limit.Milliamperes * 0.01), ldi.GetPrimaryCurrent());
            }
            else
            {
                GetCurrentParameter().SetRange(SlammerDevice3.GetCurrentLimitForDevice(deviceType) * latchId, SlammerDevice3.GetCurrentStepForDevice(deviceType) * latchId);
            }
        }
        else
        {
            // Every other port gets a fixed 5 A to 500 A current range.
            GetCurrentParameter().SetRange(ElectricCurrent.FromAmperes(5), ElectricCurrent.FromAmperes(500));
        }
        GetDurationParameter().SetRange(Duration.FromMilliseconds(1), Duration.FromYears365(1));
        GetCurrentParameter().Query().StepValue = GetMaxCurrent();
        // Ranges are applied even for a zero or negative port. The result only reports whether the
        // port number is positive.
        return deviceNumber > 0;
    }

    public IDeviceConnection Duplicate()
    {
        // A freshly constructed instance already owns its own parameter objects, so the values are
        // passed to them with CopyFrom instead of sharing this instance's parameter references.
        var settingsValues = new SlammerDeviceConfig();
        settingsValues.SetPort(GetPort());
        settingsValues.SetDeviceType(GetDeviceType());
        settingsValues.SetAddress(GetAddress());
        settingsValues.GetCurrentParameter().CopyFrom(GetCurrentParameter());
        settingsValues.GetDurationParameter().CopyFrom(GetDurationParameter());
        return settingsValues;
    }

    /// <summary>
    /// Writes a labelled text form, with each value as a string after its label and an empty string
    /// as terminator. This layout differs from the integer-first one that Read expects and Write
    /// produces.
    /// </summary>
    public void Save(BinaryWriter sw)
    {
        sw.Write(StringResolver.GetString(-1079744585));
        sw.Write(GetPort().ToString());
        sw.Write(StringResolver.GetString(-1079744697));
        sw.Write(GetDeviceType().ToString());
        sw.Write(StringResolver.GetString(-1079744682));
        sw.Write(GetAddress().ToString());
        GetCurrentParameter().WriteNamedValue(StringResolver.GetString(-1079744627), sw);
        GetDurationParameter().WriteNamedValue(StringResolver.GetString(-1079744669), sw);
        sw.Write(string.Empty);
    }

    public void Read(BinaryReader br, int version)
    {
        // Field order and types must match Write exactly: port and device type as 32-bit integers,
        // the address as a length-prefixed string, then the current and pulse-length parameters.
        // The version argument is not used.
        SetPort(br.ReadInt32());
        SetDeviceType((LSDeviceType)br.ReadInt32());
        SetAddress(br.ReadString());
        GetCurrentParameter().ReadFrom(br);
        GetDurationParameter().ReadFrom(br);
    }

    public void Write(BinaryWriter bw)
    {
        bw.Write(GetPort());
        bw.Write((int)GetDeviceType());
        bw.Write(GetAddress());
        GetCurrentParameter().WriteTo(bw);
        GetDurationParameter().WriteTo(bw);
    }

    public void Dispose()
    {
        // A second call finds the flag already set and returns without doing anything.
        if (IsOpen())
        {
            return;
        }
        SetDisposed(true);
        // Only the current parameter is released. The pulse-length parameter and the other fields
        // keep their values.
        SetCurrentParameter(null);
    }
}
