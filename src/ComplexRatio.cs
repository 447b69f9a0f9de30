using System.Numerics;

/// <summary>
/// An impedance as a complex value with its frequency in hertz as the weight.
/// </summary>
public sealed class ComplexRatio
{
	public double Weight;
	private readonly Complex value;

	public ComplexRatio(Complex value, double weight)
	{
		this.value = value;
		Weight = weight;
	}

	public Complex Evaluate() => value;
}
