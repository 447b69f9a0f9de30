/*
 * Low-shelf biquad filter whose coefficients are rebuilt by Calculate, which both the constructor
 * and Update call. Calculate stores the frequency, slope and gain first. It then fills the base
 * filter's numerator and denominator arrays and hands them over with ApplyCoefficients.
 */
using System;

#nullable enable

internal sealed class ShelfFilter : BiquadFilter2
{
	private double frequency;

	private double slope;

	private double gain;

	public ShelfFilter(double frequency, double slope = 1.0, double gain = 1.0)
	{
		Calculate(frequency, slope, gain);
	}

	public double GetFrequency()
	{
		return frequency;
	}

	protected void SetFrequency(double value)
	{
		frequency = value;
	}

	public double GetSlope()
	{
		return slope;
	}

	protected void SetSlope(double value)
	{
		slope = value;
	}

	public double GetGain()
	{
		return gain;
	}

	protected void SetGain(double value)
	{
		gain = value;
	}

	private void Calculate(double frequency, double slope, double gain)
	{
		SetFrequency(frequency);
		SetSlope(slope);
		SetGain(gain);
		// gain is in decibels, and dividing by 40 gives the square root of the linear gain; e.g.
		// gain 6 gives amplitude ≈ 1.41.
		double amplitude = Math.Pow(10.0, gain / 40.0);
		double sqrtAmplitude = Math.Sqrt(amplitude);
		// frequency is a fraction of the sample rate, since it is scaled by 2π directly: 0.25
		// gives omega = π/2, cosOmega 0 and sine 1.
		double omega = 2.0 * Math.PI * frequency;
		// With slope 1 the (1/slope - 1) term vanishes, leaving alpha = sin(omega) / 2 · √2.
		double alpha = Math.Sin(omega) / 2.0 * Math.Sqrt((amplitude + 1.0 / amplitude) * (1.0 / slope - 1.0) + 2.0);
		double cosOmega = Math.Cos(omega);
		Numerator[0] = (float)(amplitude * (amplitude + 1.0 - (amplitude - 1.0) * cosOmega + 2.0 * sqrtAmplitude * alpha));
		Numerator[1] = (float)(2.0 * amplitude * (amplitude - 1.0 - (amplitude + 1.0) * cosOmega));
		Numerator[2] = (float)(amplitude * (amplitude + 1.0 - (amplitude - 1.0) * cosOmega - 2.0 * sqrtAmplitude * alpha));
		Denominator[0] = (float)(amplitude + 1.0 + (amplitude - 1.0) * cosOmega + 2.0 * sqrtAmplitude * alpha);
		Denominator[1] = (float)(-2.0 * (amplitude - 1.0 + (amplitude + 1.0) * cosOmega));
		Denominator[2] = (float)(amplitude + 1.0 + (amplitude - 1.0) * cosOmega - 2.0 * sqrtAmplitude * alpha);
		ApplyCoefficients();
	}

	public void Update(double frequency, double slope, double gain)
	{
		Calculate(frequency, slope, gain);
	}
}
