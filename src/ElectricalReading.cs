using UnitsNet;

/// <summary>
/// One voltage with currents for three phases and neutral, typed through UnitsNet.
/// </summary>
public struct ElectricalReading
{
	public string Name;

	public ElectricPotential Voltage;

	public ElectricCurrent CurrentPhaseA;

	public ElectricCurrent CurrentPhaseB;

	public ElectricCurrent CurrentPhaseC;

	public ElectricCurrent CurrentNeutral;
}
