/// <summary>
/// Sends successive samples alternately through two wrapped filters, starting with first. Transform
/// runs the same per-sample path over a whole array via SignalExtensions.ApplyToDoubles. The only
/// state that changes between calls is the useSecond flag.
/// </summary>
internal sealed class AlternatingFilter2 : IArrayTransform, IScalarFilter
{
    private readonly IScalarFilter first;
    private readonly IScalarFilter second;
    private bool useSecond;

    public AlternatingFilter2(IScalarFilter first, IScalarFilter second)
    {
        this.first = first;
        this.second = second;
    }

    public double Apply(double sample)
    {
        if (useSecond)
        {
            useSecond = false;
            return second.Apply(sample);
        }
        useSecond = true;
        return first.Apply(sample);
    }

    /// <summary>
    /// Only the wrapped filters are reset; useSecond keeps its value, so the sample after Reset may
    /// still go to second.
    /// </summary>
    public void Reset()
    {
        first.Reset();
        second.Reset();
    }

    public double[] Transform(double[] samples, ApplyMode mode = default)
    {
        // The mode argument is not passed on.
        return SignalExtensions.ApplyToDoubles(this, samples);
    }
}
