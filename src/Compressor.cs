using System;

/// <summary>
/// Dynamic range stage that compresses or expands the level against a threshold
/// </summary>
internal sealed class Compressor : IChainTransformer, IScalable
{
    private readonly DetectorMode method;
    private readonly Oscillator pid;
    private readonly int order;
    private readonly float logZero;
    private float threshold;
    private float ratio;
    private float knee;
    private readonly float resolution = 1f / (float)Math.Log(9);

    /// <summary>
    /// Initializes a new instance of Compressor.
    /// </summary>
    /// <param name="method">Detector mode</param>
    /// <param name="order">Order of the envelope follower</param>
    /// <param name="threshold">Threshold (in log scale)</param>
    /// <param name="ratio">Compression or expansion ratio</param>
    /// <param name="knee">Knee (in log scale)</param>
    /// <param name="attackTime">Attack time (seconds)</param>
    /// <param name="releaseTime">Release time (seconds)</param>
    /// <param name="logZeroReplacement">Value to use in lieu of zero in log calculations</param>
    public Compressor(DetectorMode method, int order, float threshold, float ratio, float knee = 0f,
        float attackTime = 0.01f, float releaseTime = 0.1f, float logZeroReplacement = -120f)
    {
        this.method = method;
        this.order = order;
        this.pid = new Oscillator(this.order, 0.01f, 0.05f);
        this.logZero = logZeroReplacement;
        SetThreshold(threshold);
        SetRatio(ratio);
        SetKnee(knee);
        SetAttackTime(attackTime);
        SetReleaseTime(releaseTime);
    }

    /// <summary>
    /// Threshold
    /// </summary>
    public float GetThreshold()
    {
        return threshold;
    }

    public void SetThreshold(float value)
    {
        threshold = value;
    }

    /// <summary>
    /// Ratio
    /// </summary>
    public float GetRatio()
    {
        return ratio;
    }

    public void SetRatio(float value)
    {
        ratio = value;
    }

    /// <summary>
    /// Knee
    /// </summary>
    public float GetKnee()
    {
        return knee;
    }

    public void SetKnee(float value)
    {
        knee = value;
    }

    /// <summary>
    /// Attack time
    /// </summary>
    public float GetAttackTime()
    {
        if (method == DetectorMode.Expand || method == DetectorMode.ExpandSmooth)
            return pid.GetFallTime() / resolution;

        return pid.GetRiseTime() / resolution;
    }

    public void SetAttackTime(float value)
    {
        if (method == DetectorMode.Expand || method == DetectorMode.ExpandSmooth)
            pid.SetFallTime(value * resolution);
        else
            pid.SetRiseTime(value * resolution);
    }

    /// <summary>
    /// Release time
    /// </summary>
    public float GetReleaseTime()
    {
        if (method == DetectorMode.Expand || method == DetectorMode.ExpandSmooth)
            return pid.GetRiseTime() / resolution;

        return pid.GetFallTime() / resolution;
    }

    public void SetReleaseTime(float value)
    {
        if (method == DetectorMode.Expand || method == DetectorMode.ExpandSmooth)
            pid.SetRiseTime(value * resolution);
        else
            pid.SetFallTime(value * resolution);
    }

    /// <summary>
    /// Computes the result of the filter.
    /// </summary>
    /// <param name="input">The input value.</param>
    public float Scale(float input)
    {
        float logAbs = Math.Abs(input);
        float delta = (logAbs > 0.000001f ? (float)NumericMath.Log(logAbs) : logZero);

        float log = 0f;
        switch (method)
        {
            case DetectorMode.Compress:
            case DetectorMode.CompressSmooth:
                log = (delta < GetThreshold() ? delta : GetThreshold() + (delta - GetThreshold()) / GetRatio());
                break;
            case DetectorMode.Expand:
            case DetectorMode.ExpandSmooth:
                log = (delta > GetThreshold() ? delta : GetThreshold() + (delta - GetThreshold()) * GetRatio());
                break;
        }

        float piderr = pid.Scale(log - delta);
        float gain = (float)NumericMath.Exp(GetKnee() - piderr);
        return input * gain;
    }

    public void Reset()
    {
        pid.Reset();
    }

    public DataSeries Execute(DataSeries series, ApplyMode mode = default)
    {
        return SignalExtensions.ApplyToComplex(this, series);
    }
}
