using UnitsNet;

/// <summary>
/// Reference values for one designation in ResistorBalanceForm's parameter table.
/// </summary>
public struct TestParameters
{
	public Ratio ResistanceVariancePercentage;

	public Ratio ResistanceHumidumVariancePercentage;

	public ElectricCurrentGradient MinimumCurrentDensity;

	public ElectricResistance MinimumResistance;

	public ElectricPotential MaximumResistance;
}
