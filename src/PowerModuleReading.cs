/*
 * Holds one power module reading and reads and writes it in a fixed binary layout. The reading
 * covers status, name, voltages, currents, flags, a list of telemetry entries and a trailing
 * voltage measurement. Changes to the trailing measurement are forwarded to ReadingChanged
 * subscribers together with this reading. Power and sequence are not part of the stored layout;
 * ApplySource computes power from a device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnitsNet;

using LibSlammer;

public sealed class PowerModuleReading : ISerializableRecord
{
    public EventHandler<(PowerModuleReading sender, Measurement<ElectricPotential> measurement)> ReadingChanged;
    private byte statusCode;
    private string deviceName;
    private uint sequence;
    private Power power;
    private ElectricPotential upperVoltage;
    private ElectricPotential lowerVoltage;
    private ElectricCurrent primaryCurrent;
    private ElectricCurrent secondaryCurrent;
    private ElectricCurrent reserveCurrent;
    private uint flags;
    public List<TelemetryRecord> Entries = new List<TelemetryRecord>();
    public Measurement<ElectricPotential> Tail = new Measurement<ElectricPotential>();

    /// <summary>
    /// The subscription is made once, at construction. If the Tail field is later assigned a new
    /// object, that new measurement is not watched.
    /// </summary>
    public PowerModuleReading() => Tail.Changed += OnTailChanged;

    public byte GetStatusCode()
    {
        return statusCode;
    }
    public void SetStatusCode(byte value)
    {
        statusCode = value;
    }
    public string GetDeviceName()
    {
        return deviceName;
    }
    public void SetDeviceName(string value)
    {
        deviceName = value;
    }
    public uint GetSequence()
    {
        return sequence;
    }
    public void SetSequence(uint value)
    {
        sequence = value;
    }
    public Power GetPower()
    {
        return power;
    }
    private void SetPower(Power value)
    {
        power = value;
    }
    public ElectricPotential GetUpperVoltage()
    {
        return upperVoltage;
    }
    private void SetUpperVoltage(ElectricPotential value)
    {
        upperVoltage = value;
    }
    public ElectricPotential GetLowerVoltage()
    {
        return lowerVoltage;
    }
    private void SetLowerVoltage(ElectricPotential value)
    {
        lowerVoltage = value;
    }
    public ElectricCurrent GetPrimaryCurrent()
    {
        return primaryCurrent;
    }
    private void SetPrimaryCurrent(ElectricCurrent value)
    {
        primaryCurrent = value;
    }
    public ElectricCurrent GetSecondaryCurrent()
    {
        return secondaryCurrent;
    }
    private void SetSecondaryCurrent(ElectricCurrent value)
    {
        secondaryCurrent = value;
    }
    public ElectricCurrent GetReserveCurrent()
    {
        return reserveCurrent;
    }
    private void SetReserveCurrent(ElectricCurrent value)
    {
        reserveCurrent = value;
    }
    public uint GetFlags()
    {
        return flags;
    }
    private void SetFlags(uint value)
    {
        flags = value;
    }
    public string GetTypeName()
    {
        return StringResolver.GetString(-1079743601);
    }
    public string GetName() => GetTypeName();
    private void OnTailChanged(object sender, EventArgs e)
    {
        // The handler is copied to a local so that the null check and the call use the same
        // delegate. If the sender is not a Measurement of ElectricPotential, the tuple carries
        // null in its place.
        EventHandler<(PowerModuleReading sender, Measurement<ElectricPotential> measurement)> handler = ReadingChanged;

        handler?.Invoke(this, (this, sender as Measurement<ElectricPotential>));
    }
    /// <summary>
    /// Sets power from the first case that matches: no source gives the default value, and enabled
    /// output gives a fixed value. An LSP_AD device with entries gives the sum of their InputPower,
    /// and any other case uses the device's own reading. Example: an LSP_AD device with entries of
    /// 2 W and 3 W gives 5 W, while one with no entries is read directly.
    /// </summary>
    public void ApplySource(SlammerDevice2 source)
    {
        if (source == null)
        {
            SetPower(default(Power));
            return;
        }
        if (source.GetOutputEnabled())
        {
            SetPower(Power.FromPetawatts(1));
            return;
        }
        if (source.GetDeviceType() == LSDeviceType.LSP_AD && Entries.Count > 0)
        {
            SetPower(Power.Zero);
            for (int i = 0; i < Entries.Count; i++)
            {
                SetPower(GetPower() + Entries[i].InputPower);
            }
            return;
        }
        SetPower(source.ReadPower());
    }
    /// <summary>
    /// Versions 4 and above carry the full header and the entry list. Older versions skip straight
    /// to the trailing measurement, which is also given the version. Entries are appended to the
    /// existing list, so reading into an instance that already has entries keeps the earlier ones.
    /// </summary>
    public void Read(BinaryReader reader, int version)
    {
        if (version >= 4)
        {
            SetStatusCode(reader.ReadByte());
            SetDeviceName(reader.ReadString());
            SetUpperVoltage(ElectricPotential.FromMillivolts(reader.ReadDouble()));
            SetLowerVoltage(ElectricPotential.FromMillivolts(reader.ReadDouble()));
            SetPrimaryCurrent(ElectricCurrent.FromMilliamperes(reader.ReadDouble()));
            SetSecondaryCurrent(ElectricCurrent.FromMilliamperes(reader.ReadDouble()));
            SetReserveCurrent(ElectricCurrent.FromMilliamperes(reader.ReadDouble()));
            SetFlags(reader.ReadUInt32());

            int numpoints = reader.ReadInt32();
            for (int i = 0; i < numpoints; i++)
            {
                TelemetryRecord p = new TelemetryRecord();
                p.Read(reader);
                Entries.Add(p);
            }

        }
        else
        {
            // Older data has no header, so status becomes 0 and a fixed name is set. Voltages,
            // currents and flags keep whatever values they already had.
            SetStatusCode(0);
            SetDeviceName("11111111111111111111");
        }

        Tail.Read(reader, version);
    }
    /// <summary>
    /// Always writes the version 4 layout and does not write a version number, so reading it back
    /// needs a version of 4 or higher. The field order must match Read: header fields, entry count,
    /// entries, then the trailing measurement.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
        writer.Write(GetStatusCode());
        writer.Write(GetDeviceName());
        writer.Write(GetUpperVoltage().Millivolts);
        writer.Write(GetLowerVoltage().Millivolts);
        writer.Write(GetPrimaryCurrent().Milliamperes);
        writer.Write(GetSecondaryCurrent().Milliamperes);
        writer.Write(GetReserveCurrent().Milliamperes);
        writer.Write(GetFlags());
        writer.Write(Entries.Count);
        Entries.ForEach(delegate (TelemetryRecord p)
        {
            p.Write(writer);
        });
        Tail.Write(writer);
    }
}
