/*
 * Basic statistics over a source: minimum, maximum, average, spread, variance, deviation, and a
 * value scaled by a factor.
 */
#pragma warning disable
internal interface IMetricSource : IRandomSource
{
    double Minimum();

    double Maximum();

    double Average();

    double Spread();

    double Variance();

    double Deviation();

    double Scale(double factor);
}
#pragma warning restore
