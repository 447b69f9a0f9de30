/*
 * Configures a one-pole smoother whose pole is derived from a single parameter, and reconfigures
 * it on request.
 */
using System;

internal sealed class SmoothingFilter : FilterBase2
{
	private double coefficient;

	public SmoothingFilter(double value)
	{
		UpdateCoefficients(value);
	}

	public double GetCoefficient()
	{
		return coefficient;
	}

	protected void SetCoefficient(double value)
	{
		coefficient = value;
	}

	private void UpdateCoefficients(double value)
	{
		SetCoefficient(value);
		feedbackCoefficients[0] = 1f;
		// The pole is exp(-2π(0.5 - value)), and the input gain is 1 minus that pole. For value
		// 0.5 the pole is 1 and the input gain is 0. For value 0 the pole is about 0.043 and the
		// input gain about 0.957.
		feedbackCoefficients[1] = (float)Math.Exp(-2.0 * Math.PI * (0.5 - value));
		feedforwardCoefficients[0] = 1f - feedbackCoefficients[1];
	}

	public void Configure(double value)
	{
		UpdateCoefficients(value);
	}
}
