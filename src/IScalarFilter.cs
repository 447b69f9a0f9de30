/*
 * Filters one double per Apply call; Reset restarts the filter.
 */
#pragma warning disable
internal interface IScalarFilter
{
    double Apply(double value);

    void Reset();
}
#pragma warning restore
