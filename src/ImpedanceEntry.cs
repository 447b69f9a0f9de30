using System;
using System.IO;
using UnitsNet;

/// <summary>
/// The stamp of one impedance capture: the run's start time and the step's settings (frequency,
/// low and high current), then the fit found there (phase, resistance, reactance).
/// </summary>
public struct ImpedanceEntry : IDateStamped, IEquatable<IDateStamped>
{
	private DateTime timestamp;
	private Frequency frequency;
	private ElectricCurrent lowCurrent;
	private ElectricCurrent highCurrent;
	private Angle targetPhase;
	private ElectricResistance resistance;
	private ElectricResistance reactance;

	public ImpedanceEntry(DateTime timestamp, SweepChannel settings) : this()
	{
		this.timestamp = timestamp;
		frequency = settings.GetCurrentFrequency();
		lowCurrent = settings.GetLowCurrent().GetValue();
		highCurrent = settings.GetHighCurrent().GetValue();
	}

	public DateTime Timestamp() => timestamp;
	public Frequency GetFrequency() => frequency;
	public ElectricCurrent GetLowCurrent() => lowCurrent;
	public ElectricCurrent GetHighCurrent() => highCurrent;
	public Angle GetTargetPhase() => targetPhase;
	public ElectricResistance GetResistance() => resistance;
	public ElectricResistance GetReactance() => reactance;

	internal void SetFit(Angle phase, ElectricResistance resistance, ElectricResistance reactance)
	{
		targetPhase = phase;
		this.resistance = resistance;
		this.reactance = reactance;
	}

	public string GetName() => nameof(ImpedanceEntry);

	/// <summary>
	/// Equal entries share the time and the step's settings; the fit takes no part.
	/// </summary>
	public bool Equals(IDateStamped other) => other is ImpedanceEntry entry && timestamp == entry.timestamp && frequency == entry.frequency && lowCurrent == entry.lowCurrent && highCurrent == entry.highCurrent;

	public override bool Equals(object obj) => obj is ImpedanceEntry entry && Equals(entry);

	public override int GetHashCode() => HashCode.Combine(timestamp, frequency, lowCurrent, highCurrent);

	/// <summary>
	/// Ticks, then hertz, amperes, amperes, radians, ohms, ohms.
	/// </summary>
	public void Read(BinaryReader reader, int version)
	{
		timestamp = new DateTime(reader.ReadInt64());
		frequency = Frequency.FromHertz(reader.ReadDouble());
		lowCurrent = ElectricCurrent.FromAmperes(reader.ReadDouble());
		highCurrent = ElectricCurrent.FromAmperes(reader.ReadDouble());
		targetPhase = Angle.FromRadians(reader.ReadDouble());
		resistance = ElectricResistance.FromOhms(reader.ReadDouble());
		reactance = ElectricResistance.FromOhms(reader.ReadDouble());
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write(timestamp.Ticks);
		writer.Write(frequency.Hertz);
		writer.Write(lowCurrent.Amperes);
		writer.Write(highCurrent.Amperes);
		writer.Write(targetPhase.Radians);
		writer.Write(resistance.Ohms);
		writer.Write(reactance.Ohms);
	}
}
