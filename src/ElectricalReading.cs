using UnitsNet;

/// <summary>
/// One imported row: a designation, its voltage drop and its currents, typed through UnitsNet.
/// </summary>
public struct ElectricalReading
{
	public string Designation;

	public ElectricPotential VoltageDrop;

	public ElectricCurrent TotalCurrent;

	public ElectricCurrent OutputCurrent;

	public ElectricCurrent CurrentPhaseC;

	public ElectricCurrent DifferenceCurrent;
}
