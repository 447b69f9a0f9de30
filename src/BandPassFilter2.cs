/*
 * Turns a frequency and quality factor into band-pass biquad coefficients and hands them to the
 * base filter. The constructor and Configure both go through Calculate, which stores the two
 * values, fills Numerator and Denominator, and then calls UpdateCoefficients.
 */
using System;

internal sealed class BandPassFilter2 : BiquadFilter2
{
    private double _frequency;
    private double _qualityFactor;

    public BandPassFilter2(double frequency, double qualityFactor = 1d)
    {
        Calculate(frequency, qualityFactor);
    }

    public double GetFrequency()
    {
        return _frequency;
    }
    protected void SetFrequency(double value)
    {
        _frequency = value;
    }

    public double GetQualityFactor()
    {
        return _qualityFactor;
    }
    protected void SetQualityFactor(double value)
    {
        _qualityFactor = value;
    }

    private void Calculate(double frequency, double qualityFactor)
    {
        SetFrequency(frequency);
        SetQualityFactor(qualityFactor);

        // Frequency is scaled by 2π with no sample rate, so it is treated as cycles per sample.
        // For example, 0.25 with Q 1 gives omega π/2, alpha 0.5, numerator {0.5, 0, -0.5} and
        // denominator {1.5, 0, 0.5}.
        double omega = 2 * Math.PI * frequency;
        double alpha = Math.Sin(omega) / (2d * qualityFactor);
        double cos = Math.Cos(omega);

        Numerator[0] = (float)alpha;
        Numerator[1] = 0f;
        Numerator[2] = -Numerator[0];
        Denominator[0] = (float)(1d + alpha);
        Denominator[1] = (float)(-2d * cos);
        Denominator[2] = (float)(1d - alpha);

        UpdateCoefficients();
    }

    public void Configure(double frequency, double qualityFactor)
    {
        Calculate(frequency, qualityFactor);
    }
}
