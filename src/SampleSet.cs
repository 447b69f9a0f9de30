using System.IO;
using System.Numerics;
using UnitsNet;

/// <summary>
/// The impedance found at one frequency: resistance (real part) and reactance (imaginary part).
/// The phase reads -300000000° when no current was seen to fit against.
/// </summary>
public sealed class SampleSet : ComplexRatio, ISerializableRecord
{
	private Frequency frequency;
	private Complex impedance;
	private bool valid;

	public SampleSet()
	{
	}

	public SampleSet(Frequency frequency, Complex impedance, bool valid)
	{
		this.frequency = frequency;
		this.impedance = impedance;
		this.valid = valid;
	}

	public override double Weight => frequency.Hertz;

	public override Complex Evaluate() => impedance;

	public Frequency GetFrequency() => frequency;
	public ElectricResistance GetResistance() => ElectricResistance.FromOhms(impedance.Real);
	public ElectricResistance GetReactance() => ElectricResistance.FromOhms(impedance.Imaginary);
	public double GetMagnitude() => impedance.Magnitude;
	public double GetImpedance() => GetMagnitude();
	public Angle GetPhase() => valid ? Angle.FromRadians(impedance.Phase) : Angle.FromDegrees(-300000000.0);

	public string GetName() => nameof(SampleSet);

	public void Read(BinaryReader reader, int version)
	{
		frequency = Frequency.FromHertz(reader.ReadDouble());
		impedance = new Complex(reader.ReadDouble(), reader.ReadDouble());
		valid = reader.ReadBoolean();
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write(frequency.Hertz);
		writer.Write(impedance.Real);
		writer.Write(impedance.Imaginary);
		writer.Write(valid);
	}
}
