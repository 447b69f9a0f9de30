using System.Numerics;

/// <summary>
/// An impedance as a complex value with its frequency in hertz as the weight: the SampleSet an
/// impedance capture's analysis gives.
/// </summary>
public abstract class ComplexRatio
{
	public abstract double Weight { get; }

	public abstract Complex Evaluate();
}
