using System;

internal sealed class OrnsteinUhlenbeckProcess : SamplerBase<double>
{
	private readonly GaussianSource noise;

	private double speed;

	public double GetSpeed()
	{
		return this.speed;
	}

	public void SetSpeed(double value)
	{
		if (speed != value)
		{
			// The value goes through kao only when it changes.
			speed = kao(value);
		}
	}

	public OrnsteinUhlenbeckProcess(double IndividualsCountF, DoubleFunc<double> fitnessF, int solutionsSize, double lowerBoundF, int iterationsCount, double maximumStep, Random rand, SamplerBase<double>.StochasticOptions ptm)
		: base(IndividualsCountF, fitnessF, solutionsSize, lowerBoundF, iterationsCount, rand, ptm)
	{
		// Speed must be set before the noise is built, because it becomes the noise spread. A
		// later SetSpeed does not reach the noise.
		SetSpeed(maximumStep);
		noise = new GaussianSource(0.0, GetSpeed(), psz());
		kaj(kad());
	}

	/// <summary>
	/// Identity: samples are not clamped to any bounds.
	/// </summary>
	protected override double Project(double S)
	{
		return S;
	}

	protected override double InitialValue()
	{
		return 0.0;
	}

	protected override void AddScaled(ref double p, double vl, double rnd)
	{
		p += vl * rnd;
	}

	protected override double Multiply(double r1, double v)
	{
		return r1 * v;
	}

	protected override void __naff05bce18894fb77f7aa304(ref double p, double vl, double rnd)
	{
		p -= vl * rnd;
	}

	protected override void Sample(ref double s)
	{
		s = noise.__nc8fff46378f4999ac28be199();
	}

	private static double NumericalDerivative(DoubleFunc<double> f, double x)
	{
		// Central difference. The step grows with x beyond 1000; for example, x = 5000 gives a
		// step of 0.005.
		double num = Math.Max(0.001, 1E-06 * x);
		double num2 = x + num;
		double num3 = x - num;
		return (f(num2) - f(num3)) / (2.0 * num);
	}
}
