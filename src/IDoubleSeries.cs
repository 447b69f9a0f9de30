/*
 * Extends IMetricSource with median, mode, range, percentile, quantile and sum. The Samples
 * overloads take an array of values or enumerate the samples.
 */
#pragma warning disable
internal interface IDoubleSeries : IMetricSource, IRandomSource
{
    double Median();

    double Mode();

    double Range();

    double Percentile(double value);

    double Quantile(double value);

    double Sum();

    void Samples(double[] values);

    global::System.Collections.Generic.IEnumerable<double> Samples();
}
#pragma warning restore
