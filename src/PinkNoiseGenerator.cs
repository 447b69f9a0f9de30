/*
 * Produces pink noise samples by feeding uniform white noise through six one-pole filters plus one
 * term delayed by a sample. The minimum and maximum are set by name through the registered
 * parameter setters.
 */
using System;
using System.Collections.Generic;

internal sealed class PinkNoiseGenerator : IModel
{
    private double minimum;
    private double maximum;
    private double b0;
    private double b1;
    private double b2;
    private double b3;
    private double b4;
    private double b5;
    private double b6;
    private readonly Random random = new Random();

    public PinkNoiseGenerator()
    {
        RegisterParameters(new Dictionary<string, Action<double>>
        {
            { StringResolver.GetString(-1079719348), SetMinimum },
            { StringResolver.GetString(-1079719335), SetMaximum }
        });
        minimum = -1d;
        maximum = 1d;
    }

    public override float NextSample()
    {
        // Noise is centred on zero and shifted back by offset at the end. For minimum 0 and
        // maximum 10, offset is 5 and white lies in [-5, 5). The weighted sum is scaled but not
        // clamped, so samples can fall outside that range.
        double offset = (minimum + maximum) / 2d;
        double low = minimum - offset;
        double high = maximum - offset;
        double white = random.NextDouble() * (high - low) + low;
        b0 = 0.9988600015640259 * b0 + white * 0.05551790073513985;
        b1 = 0.9933199882507324 * b1 + white * 0.0750759020447731;
        b2 = 0.968999981880188 * b2 + white * 0.15385200083255768;
        b3 = 0.8665000200271606 * b3 + white * 0.3104856014251709;
        b4 = 0.550000011920929 * b4 + white * 0.5329521894454956;
        b5 = -0.7616000175476074 * b5 - white * 0.016898000612854958;
        double value = (b0 + b1 + b2 + b3 + b4 + b5 + b6 + white * 0.5362) * 0.11 + offset;
        // b6 is set after the sum, so each sample uses the previous sample's white noise in that
        // term.
        b6 = white * 0.115926;
        return (float)value;
    }

    /// <summary>
    /// Clears the filter memory only; minimum, maximum and the random sequence stay as they are.
    /// </summary>
    public override void Reset()
    {
        b6 = 0d;
        b5 = 0d;
        b4 = 0d;
        b3 = 0d;
        b2 = 0d;
        b1 = 0d;
        b0 = 0d;
    }

    protected override DataSeries Generate()
    {
        Guard.EnsureOrdered(minimum, maximum, StringResolver.GetString(-1079719638), StringResolver.GetString(-1079719628));
        return base.Generate();
    }

    private void SetMinimum(double value)
    {
        minimum = value;
    }

    private void SetMaximum(double value)
    {
        maximum = value;
    }
}
