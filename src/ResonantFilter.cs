using System;

/// <summary>
/// State-variable style filter whose tuning is driven per sample by the parameter model, blending
/// the band output with the dry input.
/// </summary>
internal sealed class ResonantFilter
    : ScalarTransform
{
    private float drive;
    private float attack;
    private float release;
    private float mix;
    private IModel parameters;
    private readonly int length;
    private float seed3;
    private float seed2;
    private float seed1;

    public ResonantFilter(
        int length,
        float drive = 1,
        float attack = 300,
        float release = 1500,
        float mix = 0.5f)
    {
        this.length = length;

        // The default model is a triangle oscillator; drive, attack and release are forwarded to
        // it as named parameters.
        SetParameters(
            new TriangleOscillator().SetPosition(length));
        SetDrive(
            drive);
        SetAttack(
            attack);
        SetRelease(
            release);
        SetMix(
            mix);
    }

    public ResonantFilter(
        int length,
        IModel parameters,
        float mix = 0.5f)
    {
        // This constructor leaves drive, attack and release at zero and does not push them into
        // the given model.
        this.length = length;

        SetMix(
            mix);
        SetParameters(
            parameters);
    }

    public float GetDrive()
    {
        var return1 = drive;
        return return1;
    }

    public void SetDrive(
        float value)
    {
        drive = value;

        GetParameters()
            .SetParameter(
                StringResolver.GetString(-1079715301),
                value);
    }

    public float GetAttack()
    {
        var return1 = attack;
        return return1;
    }

    public void SetAttack(
        float value)
    {
        attack = value;

        GetParameters()
            .SetParameter(
                StringResolver.GetString(-1079715312),
                value);
    }

    public float GetRelease()
    {
        var return1 = release;
        return return1;
    }

    public void SetRelease(
        float value)
    {
        release = value;

        GetParameters()
            .SetParameter(
                StringResolver.GetString(-1079715290),
                value);
    }

    public float GetMix()
    {
        var return1 = mix;
        return return1;
    }

    public void SetMix(
        float value)
    {
        mix = value;
    }

    public IModel GetParameters()
    {
        var return1 = parameters;
        return return1;
    }

    public void SetParameters(
        IModel parameters)
    {
        this.parameters = parameters;
    }

    public override float Scale(
        float x)
    {
        // One full cycle over length samples; the model's sample is scaled into this angle.
        var angle = 2.0 * Math.PI / length;

        // Tuning coefficient 2*sin(...); larger values raise the resonant frequency.
        var E = (float)(2.0 * Math.Sin(
            GetParameters()
                .NextSample() * angle));

        // High-pass term; mix damps it through the band state, so it acts as the resonance
        // control.
        this.seed3 = x - this.seed1 - GetMix()
            * this.seed2;

        // The update order matters: band uses the new high-pass, then low uses the new band.
        this.seed2 = this.seed2 + E * this.seed3;

        this.seed1 = this.seed1 + E * this.seed2;

        return this.seed2 *
            GetWetLevel() +
            x * GetDryLevel();
    }

    /// <summary>
    /// Clears filter memory and restarts the modulation model so runs are repeatable.
    /// </summary>
    public override void Reset()
    {
        float v1 = default;

        this.seed1 = 0;

        this.seed2 = this.seed3 = v1;

        GetParameters()
            .Reset();
    }
}
