/// <summary>
/// Maps a value through three joined lines: slope 1/ratio between the knees, and outer lines from
/// each knee's point out to (lower, lower) and (upper, upper).
/// </summary>
internal sealed class PiecewiseLinear
{
    readonly double lowerBound;
    readonly double upperBound;

    readonly double lowerKnee;
    readonly double upperKnee;

    readonly double slope;

    readonly double lowerSlope;
    readonly double upperSlope;

    public PiecewiseLinear(double ratio, double lower, double upper, double lowerLimit, double upperLimit)
    {
        lowerBound = lower;
        upperBound = upper;

        lowerKnee = lowerLimit * System.Math.Max(1, ratio);
        upperKnee = upperLimit * System.Math.Min(1, ratio);

        slope = 1 / ratio;

        // Each knee must differ from its bound, or the division gives infinity or NaN. Example:
        // ratio 2, bounds −1 and 1, limits −0.25 and 0.25 give knees −0.5 and 0.25, slope 0.5 and
        // upper slope 0.875/0.75 ≈ 1.167.
        lowerSlope = (slope * lowerKnee - lower) / (lowerKnee - lower);
        upperSlope = (upper - slope * upperKnee) / (upper - upperKnee);
    }

    public double Evaluate(double value)
    {
        if (value < lowerKnee)
        {
            return lowerBound + lowerSlope * (value - lowerBound);
        }
        else if (value < upperKnee)
        {
            return slope * value;
        }

        return upperBound + upperSlope * (value - upperBound);
    }
}
