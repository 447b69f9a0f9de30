/*
 * Least-squares line fitting. FitLine returns the intercept and slope of the best line through
 * paired points. SlopeThroughOrigin returns the slope of a line forced through zero, from two
 * arrays or from a sequence of pairs.
 */
using System;
using System.Collections.Generic;

internal static class RegressionMath
{
    public static (double Intercept, double Slope) FitLine(double[] x, double[] y)
    {
        if (x.Length != y.Length)
        {
            throw new ArgumentException($"Both arrays must have the same length, but x has {x.Length} elements, while y has {y.Length}.");
        }

        if (x.Length <= 1)
        {
            throw new ArgumentException($"Array lengths must be at least {2}, but are only {x.Length}.");
        }

        double avgX = 0.0;
        double avgY = 0.0;
        for (int i = 0; i < x.Length; ++i)
        {
            avgX += x[i];
            avgY += y[i];
        }

        avgX /= x.Length;
        avgY /= y.Length;

        double Sxy = 0.0;
        double Sxx = 0.0;
        for (int i = 0; i < x.Length; ++i)
        {
            double diff = x[i] - avgX;
            Sxy += diff * (y[i] - avgY);
            Sxx += diff * diff;
        }

        // For x = {1, 2, 3} and y = {2, 4, 6}, Sxy = 4 and Sxx = 2, so the slope is 2 and the
        // intercept is 4 - 2*2 = 0. If every x is equal, Sxx is zero and the result is NaN or
        // infinity.
        double slope = Sxy / Sxx;
        return (avgY - slope * avgX, slope);
    }

    public static double SlopeThroughOrigin(double[] x, double[] y)
    {
        if (x.Length != y.Length)
        {
            throw new ArgumentException($"Both arrays must have the same length, but x has {x.Length} elements, while y has {y.Length}.");
        }

        if (x.Length <= 1)
        {
            throw new ArgumentException($"Array lengths must be at least {2}, but are only {x.Length}.");
        }

        double sumXY = 0.0;
        double sumXX = 0.0;
        for (int i = 0; i < x.Length; ++i)
        {
            sumXX += x[i] * x[i];
            sumXY += x[i] * y[i];
        }

        // For x = {1, 2} and y = {3, 5}, sumXY = 13 and sumXX = 5, giving 2.6.
        return sumXY / sumXX;
    }

    /// <summary>
    /// Unlike the array overload, this one checks no count, so an empty sequence yields 0/0, which
    /// is NaN.
    /// </summary>
    public static double SlopeThroughOrigin(IEnumerable<Tuple<double, double>> xy)
    {
        double sumXY = 0.0;
        double sumXX = 0.0;

        foreach (var i in xy)
        {
            sumXX += i.Item1 * i.Item1;
            sumXY += i.Item1 * i.Item2;
        }

        return sumXY / sumXX;
    }
}
