// Stands in for the device under test wired to a simulated instrument (see SimulatedInstrument):
// a 1.0 V source with a resistance R0 in series and a branch R1 parallel to C1 (the output of a
// regulator, or a cell), plus a little noise on what the instrument measures.
using System;

internal sealed class SimulatedLoad
{
	public const double OpenVoltage = 1.0;
	public const double R0 = 0.04;
	public const double R1 = 0.02;
	public const double C1 = 0.0008;
	private const double NoiseVolts = 0.0001;
	private const double NoiseAmperes = 0.002;

	private readonly Random random;
	private double branch;

	public SimulatedLoad(int seed)
	{
		random = new Random(seed);
	}

	/// <summary>
	/// The voltage under a current held long enough for C1 to settle, and that settled state.
	/// </summary>
	public double Settle(double amperes)
	{
		branch = amperes * R1;
		return OpenVoltage - (R0 + R1) * amperes + Noise(NoiseVolts);
	}

	/// <summary>
	/// Runs the current through the model from its present state, a sample every dt seconds (the
	/// current held over each), and gives the voltage at each sample. The first skip samples only
	/// advance the model.
	/// </summary>
	public double[] Apply(Func<int, double> amperes, int count, double dt, int skip)
	{
		double decay = Math.Exp(-dt / (R1 * C1));
		double[] volts = new double[count];
		for (int i = -skip; i < count; i++)
		{
			double current = amperes(i);
			if (i >= 0)
				volts[i] = OpenVoltage - R0 * current - branch + Noise(NoiseVolts);
			branch = current * R1 + (branch - current * R1) * decay;
		}
		return volts;
	}

	public double NoisyCurrent(double amperes) => amperes + Noise(NoiseAmperes);

	/// <summary>
	/// Normally distributed, with the given standard deviation (Box-Muller).
	/// </summary>
	private double Noise(double sigma)
	{
		return sigma * Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble());
	}
}
