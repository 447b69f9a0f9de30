/*
 * Scaling choice: natural log, base-10 log, decibels, cube root, or none.
 */
#pragma warning disable
internal enum ScaleMode
{
    LogE = 0,
    Log10 = 1,
    ToDecibel = 2,
    CubicRoot = 3,
    None = 4
}
#pragma warning restore
