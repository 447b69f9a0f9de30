using System.Collections.Generic;
using UnitsNet;

public sealed class ChangeArgs
{
	public string Name;
	public ElectricPotential DischargeVoltage;
	public ElectricPotential MaxVoltage;
	public ElectricCurrent CurrentLimitDischarge;
	public ElectricCurrent CurrentLimitCharge;

	public ElectricCurrent ChargeCurrent;
	public uint Cycles;

	public List<TelemetryRecord> Records = new List<TelemetryRecord>();

	/// <summary>
	/// Field order defines the layout: 20-char signature, two UInt16 millivolt values, three UInt32
	/// milliampere values, UInt32 cycles. Read does not fill Records.
	/// </summary>
	internal void Read(BinaryStreamReader reader)
	{
		Name = reader.ReadFixedString(20);

		var x = reader.ReadUInt16();
		var y = reader.ReadUInt16();

		// Orders the pair so DischargeVoltage <= MaxVoltage. For example, stored 4200 then 3000
		// gives 3000 mV discharge and 4200 mV max.
		if (x > y)
		{
			var c = y;
			var f = x;
			x = c;
			y = f;
		}

		DischargeVoltage = ElectricPotential.FromMillivolts(x);
		MaxVoltage = ElectricPotential.FromMillivolts(y);
		CurrentLimitDischarge = ElectricCurrent.FromMilliamperes(reader.ReadUInt32());
		CurrentLimitCharge = ElectricCurrent.FromMilliamperes(reader.ReadUInt32());
		ChargeCurrent = ElectricCurrent.FromMilliamperes(reader.ReadUInt32());

		Cycles = reader.ReadUInt32();
	}
}
