/// <summary>
/// Gives the range of values for one load value. The minimum is the load value itself. Maximum,
/// mean and deviation are computed on first request by functions taken from the source, and then
/// cached.
/// </summary>
internal sealed class CachedValueProvider : IRangeValues
{
    private double? cachedMaximum;
    private double? cachedMean;
    private double? cachedDeviation;

    private readonly FunctionSource source;
    private readonly double loadValue;

    public CachedValueProvider(FunctionSource source, double loadValue) 
    {
        this.source = source;
        this.loadValue = loadValue;
    }

    private double ComputeMaximum()
    {
        cachedMaximum = source.GetMaximumFunction()(loadValue);
        return cachedMaximum.Value;
    }

    private double ComputeMean()
    {
        cachedMean = source.GetMeanFunction()(loadValue);
        return cachedMean.Value;
    }

    private double ComputeDeviation()
    {
        cachedDeviation = source.GetDeviationFunction()(loadValue);
        return cachedDeviation.Value;
    }

    public double GetMinimum() => loadValue;

    /// <summary>
    /// Each nullable field is filled by its Compute method, so later calls reuse the stored value
    /// instead of querying the source again.
    /// </summary>
    public double GetMaximum() => cachedMaximum ?? ComputeMaximum();

    public double GetMean() => cachedMean ?? ComputeMean();

    public double GetDeviation() => cachedDeviation ?? ComputeDeviation();
}
