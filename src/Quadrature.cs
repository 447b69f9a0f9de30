/*
 * Estimates definite integrals with Simpson's rule, either as one parabola over the whole range or
 * as a composite sum over an even number of equal subintervals.
 */
using System;

internal static class Quadrature
{
    public static double SimpsonStep(Func<double, double> function, double lower, double upper)
    {
        if (function == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1079723640));
        }

        // Fitting a parabola through both ends and the midpoint gives the weights 1, 4, 1 over
        // (upper − lower)/6.
        double midpoint = (upper + lower) / 2.0;
        return (upper - lower) / 6.0 * (
            function(lower) + function(upper) + 4.0 * function(midpoint)
        );
    }

    public static double CompositeSimpson(Func<double, double> function, double lower, double upper, int intervals)
    {
        if (function == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1079723619));
        }

        if (intervals <= 0)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079723630), StringResolver.GetString(-1079723365));
        }

        if (NumberMath.IsOdd(intervals))
        {
            throw new ArgumentException(StringResolver.GetString(-1079723609), StringResolver.GetString(-1079723699));
        }

        double step = (upper - lower) / intervals;
        double offset = step;
        int weight = 4;
        double sum = function(lower) + function(upper);

        // Interior weights alternate 4, 2, 4 because 6 − weight toggles them. For intervals = 4
        // the sum is f0 + 4f1 + 2f2 + 4f3 + f4, times step/3. Because intervals is even, the last
        // interior point gets weight 4.
        for (int i = 0; i < intervals - 1; ++i)
        {
            sum += weight * function(lower + offset);
            weight = 6 - weight;
            offset += step;
        }

        return step / 3.0 * sum;
    }
}
