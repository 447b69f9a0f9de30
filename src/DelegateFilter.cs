/*
 * Wraps a per-sample function as a stateless filter; Execute hands the whole series to
 * SignalExtensions.ApplyToComplex.
 */
using System;

sealed class DelegateFilter : IChainTransformer, IScalable
{
    private readonly Func<float, float> _func;

    public DelegateFilter(Func<float, float> func)
    {
        _func = func;
    }

    public float Scale(float value) => _func(value);
    public void Reset() { }
    public DataSeries Execute(DataSeries series, ApplyMode mode = default) => SignalExtensions.ApplyToComplex(this, series);
}
