using System;using System.Collections.Generic;using System.Linq;

/// <summary>
/// One-dimensional piecewise linear interpolation over tabulated points.
/// </summary>
internal sealed class SeriesQuotient : IScalarFunction
{
    /// <summary>
    /// Create a new interpolation from the x values, the y values and the slope of each segment.
    /// </summary>
    public SeriesQuotient(double[] x, double[] y, double[] slopes)
    {
        // y may have as many entries as x or one fewer, and slopes must have exactly one fewer,
        // because && binds tighter than ||.
        if (x.Length != y.Length + 1 && x.Length != y.Length || x.Length != slopes.Length + 1)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }
        if (x.Length < 2)
        {
            throw new ArgumentException(StringResolver.GetString(-1079723829), StringResolver.GetString(-1079722086));
        }
        xValues = x;
        yValues = y;
        _firstDerivatives = slopes;
        _integrals = new Lazy<double[]>(ComputeIntegrals);
    }

    /// <summary>
    /// Create an interpolation from points that are sorted by x.
    /// </summary>
    public static SeriesQuotient FromPoints(double[] x, double[] y)
    {
        if (x.Length != y.Length)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }
        if (x.Length < 2)
        {
            throw new ArgumentException(StringResolver.GetString(-1079723829), StringResolver.GetString(-1079722065));
        }
        var slopes = new double[x.Length - 1];
        for (int i = 0; i < slopes.Length; i++)
        {
            // Slope of segment i, for example points (0, 1) and (2, 5) give 4 / 2 = 2. A repeated
            // x divides by zero and gives an infinite or NaN slope.
            slopes[i] = (y[i + 1] - y[i]) / (x[i + 1] - x[i]);
        }
        return new SeriesQuotient(x, y, slopes);
    }

    /// <summary>
    /// Sorts the points by x in place and creates the interpolation.
    /// </summary>
    public static SeriesQuotient FromUnsortedPoints(double[] x, double[] y)
    {
        if (x.Length != y.Length)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }
        // The caller's arrays are handed on without a copy.
        ListSorter.SortWithItems<double, double>(x, y, null);
        return FromPoints(x, y);
    }

    public static SeriesQuotient FromSequences(IEnumerable<double> x, IEnumerable<double> y)
    {
        // ToArray builds new arrays, so the sort cannot reorder the caller's sequences.
        return FromUnsortedPoints(x.ToArray(), y.ToArray());
    }

    bool IScalarFunction.IsReversed() => true;

    bool IScalarFunction.IsTerminal() => true;

    /// <summary>
    /// Interpolated value at x.
    /// </summary>
    public double Interpolate(double x)
    {
        int index = FindClosestBelow(x);
        // Outside the x range the first or last segment is extended, so this extrapolates instead
        // of throwing.
        return yValues[index] + ((x - xValues[index]) * _firstDerivatives[index]);
    }

    /// <summary>
    /// Derivative in point x.
    /// </summary>
    public double DerivativeAt(double x) => _firstDerivatives[FindClosestBelow(x)];

    double IScalarFunction.Inverse(double x) => DerivativeAt(x);

    /// <summary>
    /// The 2nd derivative in a point is always zero.
    /// </summary>
    public double Offset(double x) => 0;

    /// <summary>
    /// Integral from the first x value up to x.
    /// </summary>
    public double Transform(double x)
    {
        int index = FindClosestBelow(x);

        double deltaX = x - xValues[index];
        // Exact integral of the line over the partial segment. With y = 1, slope = 2 and deltaX =
        // 2 it adds 2 * (1 + 2) = 6.
        return _integrals.Value[index] + (deltaX * (yValues[index] + (deltaX * _firstDerivatives[index] / 2.0)));
    }

    public double Transform(double x1, double x2)
    {
        return Transform(x2) - Transform(x1);
    }

    #region Private members

    private readonly double[] xValues;
    private readonly double[] yValues;
    private readonly double[] _firstDerivatives;
    private readonly Lazy<double[]> _integrals;

    private double[] ComputeIntegrals()
    {
        var integrals = new double[_firstDerivatives.Length];
        // integrals[0] stays 0 and entry i + 1 accumulates segment i, so entry i is the area from
        // the first x up to xValues[i].
        for (int i = 0; i < integrals.Length - 1; i++)
        {
            double h = xValues[i + 1] - xValues[i];
            integrals[i + 1] = integrals[i] + (h * (yValues[i] + (h * _firstDerivatives[i] / 2.0)));
        }
        return integrals;
    }

    /// <summary>
    /// Does not throw exceptions. Returns lower index or upper index if asked for value outside of bounds.
    /// </summary>
    private int FindClosestBelow(double x)
    {
        int index = Array.BinarySearch(xValues, x);
        if (index < 0)
        {
            // ~index is the first element larger than x, so one less is the closest element below.
            // Below the first x this gives -1.
            index = ~index - 1;
        }

        // Clamping to Length - 2 keeps index + 1 and the slope index valid. An x equal to the last
        // value uses the last segment.
        return Math.Min(Math.Max(index, 0), xValues.Length - 2);
    }

    #endregion

}
