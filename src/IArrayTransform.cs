/*
 * Returns a double array computed from the input under an ApplyMode.
 */
#pragma warning disable
internal interface IArrayTransform
{
    double[] Transform(double[] values, ApplyMode mode);
}
#pragma warning restore
