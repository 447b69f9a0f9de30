/*
 * Implements a state-variable filter whose high, band and low states persist between samples. For
 * each sample, the oscillator's output, scaled by the square root of the damping, sweeps the
 * tuning frequency between lowBound and highBound. The result mixes the band-pass state with the
 * dry input using the base class's wet and dry levels. Reset clears the filter states and the
 * oscillator together.
 */
using System;

internal sealed class SignalFilter : ScalarTransform
{
    private float damping;
    private float lowBound;
    private float highBound;
    private readonly int sampleRate;
    private readonly Oscillator oscillator;
    private float high;
    private float band;
    private float low;

    public SignalFilter(int sampleRate, float lowBound = 30f, float highBound = 2000f, float damping = 0.5f, float mass = 0.01f, float spring = 0.05f)
    {
        this.sampleRate = sampleRate;
        SetLowBound(lowBound);
        SetHighBound(highBound);
        SetDamping(damping);
        oscillator = new Oscillator(sampleRate, mass, spring);
    }

    public float GetDamping()
    {
        return damping;
    }

    public void SetDamping(float value)
    {
        damping = value;
    }

    public float GetLowBound()
    {
        return lowBound;
    }

    public void SetLowBound(float value)
    {
        lowBound = value;
    }

    public float GetHighBound()
    {
        return highBound;
    }

    public void SetHighBound(float value)
    {
        highBound = value;
    }

    public float GetMass()
    {
        return oscillator.GetMass();
    }

    public void SetMass(float value)
    {
        oscillator.SetMass(value);
    }

    public float GetSpring()
    {
        return oscillator.GetSpring();
    }

    public void SetSpring(float value)
    {
        oscillator.SetSpring(value);
    }

    public override float Scale(float input)
    {
        // If sweep is 0, omega is pi times lowBound over sampleRate. With 48000 Hz and the default
        // 30, omega is about 0.00196 and frequency about 0.00393. A sweep of 1 reaches highBound
        // instead.
        double sweep = oscillator.Scale(input) * Math.Sqrt((double)GetDamping());
        double range = Math.PI * (GetHighBound() - GetLowBound()) / sampleRate;
        double offset = Math.PI * GetLowBound() / sampleRate;
        double omega = sweep * range + offset;
        float frequency = (float)(2d * Math.Sin(omega));
        // The order matters: high uses the previous band and low, and band is updated before low
        // so that low uses the new band.
        high = input - low - GetDamping() * band;
        band += frequency * high;
        low += frequency * band;
        return GetWetLevel() * band + GetDryLevel() * input;
    }

    public override void Reset()
    {
        band = 0f;
        low = 0f;
        high = 0f;
        oscillator.Reset();
    }
}
