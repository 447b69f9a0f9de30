/*
 * Holds one telemetry sample as unit-typed quantities and converts it to and from a fixed 28-byte
 * binary layout. The two Read overloads and Write each walk the same fields in the same order and
 * widths, so a change to one must be made in all three.
 */
using System;
using System.IO;
using UnitsNet;

public sealed class TelemetryRecord
{
    public uint Timestamp;
    public ElectricCurrent Current;
    public Power InputPower;
    public Power OutputPower;

    public ushort StatusFlags;
    public Temperature CellTemperature;
    public Temperature BoardTemperature;
    public Temperature AmbientTemperature;
    public ElectricResistance InternalResistance;

    /// <summary>
    /// Initialize TelemetryRecord class from BinaryReader
    /// </summary>
    /// <param name="reader"></param>
    internal void Read(BinaryReader reader)
    {
        // Field order mirrors Write exactly: four 32-bit values, a 16-bit flag word, two single
        // bytes, then two more 32-bit values.
        Timestamp = reader.ReadUInt32();
        Current = ElectricCurrent.FromMilliamperes(reader.ReadUInt32());
        InputPower = Power.FromMilliwatts(reader.ReadUInt32());
        OutputPower = Power.FromMilliwatts(reader.ReadUInt32());
        StatusFlags = reader.ReadUInt16();
        // A byte holds only 0 to 255, so cell and board temperatures come back as whole
        // non-negative degrees.
        CellTemperature = Temperature.FromDegreesCelsius(reader.ReadByte());
        BoardTemperature = Temperature.FromDegreesCelsius(reader.ReadByte());
        AmbientTemperature = Temperature.FromDegreesCelsius(reader.ReadUInt32());
        InternalResistance = ElectricResistance.FromMicroohms(reader.ReadUInt32());  
    }

    internal void Read(BinaryStreamReader reader)
    {
        Timestamp = reader.ReadUInt32();
        Current = ElectricCurrent.FromMilliamperes(reader.ReadUInt32());
        InputPower = Power.FromMilliwatts(reader.ReadUInt32());
        OutputPower = Power.FromMilliwatts(reader.ReadUInt32());
        StatusFlags = reader.ReadUInt16();                                
        // Same layout as the BinaryReader overload; ReadByte2 supplies the one-byte temperature
        // fields.
        CellTemperature = Temperature.FromDegreesCelsius(reader.ReadByte2());
        BoardTemperature = Temperature.FromDegreesCelsius(reader.ReadByte2());
        AmbientTemperature = Temperature.FromDegreesCelsius(reader.ReadUInt32());
        InternalResistance = ElectricResistance.FromMicroohms(reader.ReadUInt32());
    }

    /// <summary>
    /// Serialize TelemetryRecord class into a BinaryWriter
    /// </summary>
    /// <param name="writer"></param>
    internal void Write(BinaryWriter writer)
    {   
        writer.Write(Timestamp);
        // These casts truncate toward zero, so 12.7 mA is stored as 12 and a round trip loses the
        // fraction.
        writer.Write((UInt32)Current.Milliamperes);
        writer.Write((UInt32)InputPower.Milliwatts);
        writer.Write((UInt32)OutputPower.Milliwatts);
        writer.Write((UInt16)StatusFlags);
        writer.Write((byte)CellTemperature.DegreesCelsius);
        writer.Write((byte)BoardTemperature.DegreesCelsius);
        // Ambient temperature takes four bytes, unlike the one-byte cell and board fields, which
        // matches both reads.
        writer.Write((UInt32)AmbientTemperature.DegreesCelsius);
        writer.Write((UInt32)InternalResistance.Microohms);            
    }
}
