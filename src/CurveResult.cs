using System.IO;
using UnitsNet;

/// <summary>
/// What one transient capture shows: the resting and loaded voltage levels, the overshoot above
/// and undershoot below them as a share of the step, the fall and rise times (20 % to 80 % of the
/// step), and the deepest and highest voltage after the load step with their sample indices (unm
/// and uni).
/// </summary>
public sealed class CurveResult : ISerializableRecord
{
	public (int, int) unm;
	public (ElectricPotential, ElectricPotential) uni;
	public ElectricPotential RestingLevel;
	public ElectricPotential LoadedLevel;
	public Ratio Overshoot;
	public Ratio Undershoot;
	public Duration FallTime;
	public Duration RiseTime;

	public string GetName() => nameof(CurveResult);

	public void Read(BinaryReader reader, int version)
	{
		unm = (reader.ReadInt32(), reader.ReadInt32());
		uni = (ElectricPotential.FromVolts(reader.ReadDouble()), ElectricPotential.FromVolts(reader.ReadDouble()));
		RestingLevel = ElectricPotential.FromVolts(reader.ReadDouble());
		LoadedLevel = ElectricPotential.FromVolts(reader.ReadDouble());
		Overshoot = Ratio.FromPercent(reader.ReadDouble());
		Undershoot = Ratio.FromPercent(reader.ReadDouble());
		FallTime = Duration.FromSeconds(reader.ReadDouble());
		RiseTime = Duration.FromSeconds(reader.ReadDouble());
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write(unm.Item1);
		writer.Write(unm.Item2);
		writer.Write(uni.Item1.Volts);
		writer.Write(uni.Item2.Volts);
		writer.Write(RestingLevel.Volts);
		writer.Write(LoadedLevel.Volts);
		writer.Write(Overshoot.Percent);
		writer.Write(Undershoot.Percent);
		writer.Write(FallTime.Seconds);
		writer.Write(RiseTime.Seconds);
	}
}
