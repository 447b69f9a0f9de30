/*
 * Produces a looping sample stream from a table of random ±1 values that drifts as it is read.
 * Three named parameters registered with the base class set width, update probability and decay.
 * Width changes and Resize rebuild the table, Reset re-randomizes it in place, and NextSample
 * blends each visited entry with the previous output.
 */
using System;
using System.Linq;

internal class SampledSignal : SampleReader
{
    protected float LastValue;
    protected double Width = 100d;
    protected double Inertia = 1d;
    protected float Decay = 1f;
    protected readonly Random Random = new Random();

    public SampledSignal() : base(null)
    {
        RegisterCallbacks();
    }

    public SampledSignal(float[] coefficients) : base(coefficients)
    {
        RegisterCallbacks();
    }

    private void RegisterCallbacks()
    {
        fnj().Add("maWidth", OnWidthChanged);
        fnj().Add("targetLag", OnInertiaChanged);
        fnj().Add("phaseScaling", OnDecayChanged);
    }

    private void SetWidth(double value)
    {
        Width = value;
        if (fnl() > 0)
        {
            // Example: a length of 1000 with Width 100 gives a 10-entry table.
            BuildTable(fnl() / (int)Width);
        }
    }

    protected void BuildTable(int maLength)
    {
        float[] maScaleChoice = new[] { -1f, 1f };
        Samples = Enumerable.Range(0, maLength)
                       .Select(_ => maScaleChoice[Random.Next(2)])
                       .ToArray();
    }

    public override float NextSample()
    {
        int index = (int)Position % Samples.Length;
        // Inertia 1 updates on every call, and Inertia 4 updates about one call in four. Example:
        // entry 1 after output -1 gives 0; entry 1 after output 1 with Decay 0.9 gives 0.9.
        if (Random.NextDouble() < 1d / Inertia)
        {
            Samples[index] = 0.5f * (Samples[index] + LastValue) * Decay;
        }
        LastValue = Samples[index];
        Position++;
        return LastValue;
    }

    public override void Reset()
    {
        var scaleChoices = new[] { -1f, 1f };
        for (int i = 0; i < Samples.Length; i++)
        {
            Samples[i] = scaleChoices[Random.Next(2)];
        }
        base.Reset();
    }

    public override IModel Resize(int newBufferSize)
    {
        if (Width > 0d)
        {
            BuildTable(newBufferSize / (int)Width);
        }
        return base.Resize(newBufferSize);
    }

    private void OnWidthChanged(double value)
    {
        SetWidth(value);
    }

    private void OnInertiaChanged(double value)
    {
        Inertia = value;
    }

    private void OnDecayChanged(double value)
    {
        Decay = (float)value;
    }
}
