/*
 * Holds one timestamped record of pulse settings (two currents, a frequency, a duty ratio, a pulse
 * width and two sweep types) as UnitsNet quantities, and moves it to and from a binary stream. The
 * constructor copies the values out of a SweepSettings2 instance. Write emits every field in a
 * fixed order, Read consumes the same order, and each quantity travels as a plain double in one
 * fixed unit. Equality and hashing cover all eight fields, so two items match only when the
 * timestamp and every setting agree.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using LibSlammer;
using UnitsNet;

public struct BatchItem : IDateStamped, ISerializableRecord, IEquatable<IDateStamped>
{
	private DateTime timestamp;
    public DateTime Timestamp => timestamp;
    private void SetTimestamp(DateTime value) => timestamp = value;

    private ElectricCurrent primaryCurrent;
    public ElectricCurrent PrimaryCurrent => primaryCurrent;
    private void SetPrimaryCurrent(ElectricCurrent value) => primaryCurrent = value;

    private ElectricCurrent secondaryCurrent;
    public ElectricCurrent SecondaryCurrent => secondaryCurrent;
    private void SetSecondaryCurrent(ElectricCurrent value) => secondaryCurrent = value;

    private Frequency frequency;
    public Frequency Frequency => frequency;
    private void SetFrequency(Frequency value) => frequency = value;

    private Ratio duty;
    public Ratio Duty => duty;
    private void SetDuty(Ratio value) => duty = value;

    private Duration pulseWidth;
    public Duration PulseWidth => pulseWidth;
    private void SetPulseWidth(Duration value) => pulseWidth = value;

    private SweepType upSweep;
    public SweepType UpSweep => upSweep;
    private void SetUpSweep(SweepType value) => upSweep = value;

    private SweepType downSweep;
    public SweepType DownSweep => downSweep;
    private void SetDownSweep(SweepType value) => downSweep = value;

    public string TypeName => StringResolver.GetString(-1079746190);
    DateTime IDateStamped.Timestamp() => Timestamp;
    string ISerializableRecord.GetName() => TypeName;

    public BatchItem(DateTime timestamp, SweepSettings2 settings)
    {
        // Every field gets a default first because a struct constructor must assign all fields
        // before it may call instance methods such as the setters below.
        this.timestamp = default;
        primaryCurrent = default;
        secondaryCurrent = default;
        frequency = default;
        duty = default;
        pulseWidth = default;
        upSweep = default;
        downSweep = default;

        SetTimestamp(timestamp);
        SetPrimaryCurrent(settings.ReadLowCurrent());
        SetSecondaryCurrent(settings.ReadHighCurrent());
        SetFrequency(settings.NextFrequency());
        SetDuty(settings.NextRatio());
        SetPulseWidth(settings.GetDurationSetting().ToDuration());

        SetUpSweep(settings.GetRatioSweep().Value);
        SetDownSweep(settings.GetFrequencySweep().Value);
    }

    [SuppressMessage("ReSharper", "NonReadonlyMemberInGetHashCode")]
    public override int GetHashCode()
    {
        // All eight fields compared by Equals feed the hash, so equal items always produce equal
        // hashes.
        HashCode code = new HashCode();
        code.Add(Timestamp);
        code.Add(PrimaryCurrent);
        code.Add(SecondaryCurrent);
        code.Add(Frequency);
        code.Add(Duty);
        code.Add(PulseWidth);
        code.Add(UpSweep);
        code.Add(DownSweep);
        return code.ToHashCode();
    }

    public void Read(System.IO.BinaryReader reader, int version)
    {
        // Fields come back in the order Write puts them out. The timestamp is rebuilt from ticks
        // alone, so its DateTime.Kind is always Unspecified after reading.
        SetTimestamp(new DateTime(reader.ReadInt64()));
        SetPrimaryCurrent(ElectricCurrent.FromAmperes(reader.ReadDouble()));
        SetSecondaryCurrent(ElectricCurrent.FromAmperes(reader.ReadDouble()));
        SetFrequency(Frequency.FromHertz(reader.ReadDouble()));
        SetDuty(Ratio.FromPercent(reader.ReadDouble()));
        SetPulseWidth(Duration.FromMicroseconds(reader.ReadDouble()));
        // Sweep types are present only from version 6 on. For older versions both sweep fields
        // keep whatever they held before Read was called.
        if (version >= 6)
        {
            SetUpSweep((SweepType)reader.ReadInt32());
            SetDownSweep((SweepType)reader.ReadInt32());
        }
    }

    /// <summary>
    /// Always writes the layout that includes both sweep values as 32-bit integers. Duty is stored
    /// in percent, so a ratio of 0.25 goes out as 25, and pulse width is stored in microseconds.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
        writer.Write(timestamp.Ticks);
        writer.Write(primaryCurrent.Amperes);
        writer.Write(secondaryCurrent.Amperes);
        writer.Write(frequency.Hertz);
        writer.Write(duty.Percent);
        writer.Write(pulseWidth.Microseconds);
        writer.Write((int)upSweep);
        writer.Write((int)downSweep);
    }

	public override bool Equals(object obj)
	{
		if (!(obj is BatchItem other))
			return false;
		return   Timestamp == other.Timestamp &&
		         PrimaryCurrent == other.PrimaryCurrent &&
		         SecondaryCurrent == other.SecondaryCurrent &&
		         Frequency == other.Frequency &&
		         Duty == other.Duty &&
		         PulseWidth == other.PulseWidth &&
		         UpSweep == other.UpSweep &&
		         DownSweep == other.DownSweep;
	}

	/// <summary>
	/// Compares the same eight fields as Equals(object). An IDateStamped that is not a BatchItem is
	/// never equal, even when its timestamp matches.
	/// </summary>
	public bool Equals(IDateStamped other)
	{
		if (!(other is BatchItem item))
			return false;
		return   Timestamp == item.Timestamp &&
		         PrimaryCurrent == item.PrimaryCurrent &&
		         SecondaryCurrent == item.SecondaryCurrent &&
		         Frequency == item.Frequency &&
		         Duty == item.Duty &&
		         PulseWidth == item.PulseWidth &&
		         UpSweep == item.UpSweep &&
		         DownSweep == item.DownSweep;
	}
}
