/// <summary>
/// Base class for transforms that scale each sample of a series.
/// </summary>
internal abstract class ScalarTransform : TransformBase, IChainTransformer, IScalable
{
    public abstract float Scale(float value);

    public abstract void Reset();

    /// <summary>
    /// Each sample is run through Scale; the mode argument is not used here.
    /// </summary>
    public virtual DataSeries Execute(DataSeries series, ApplyMode mode = default(ApplyMode))
    {
        return SignalExtensions.ApplyToComplex(this, series);
    }
}
