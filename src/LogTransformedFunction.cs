/*
 * Represents a function by fitting SeriesQuotient.InterpolateNatural to log-scaled y samples and
 * returning exp of the spline when evaluated, so results are always positive. The constructor uses
 * y as given. The factory methods first replace y with its logarithms: one writes them into a new
 * array, and the other sorts both inputs in place first. Derivatives come from the spline's values
 * by the chain and product rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class LogTransformedFunction : IScalarFunction
{
    private readonly SeriesQuotient _spline;

    public LogTransformedFunction(double[] x, double[] y)
    {
        // y is taken as already log-scaled; raw values passed here would be exponentiated by
        // Evaluate.
        _spline = SeriesQuotient.InterpolateNatural(x, y);
    }

    public static LogTransformedFunction CreateLogParallel(double[] x, double[] y)
    {
        if (x.Length != y.Length)
            throw new ArgumentException("Unequal number of x and y values");

        double[] yy = new double[y.Length];
        // Each callback writes only indexes i through j-1 of the new array yy, so the caller's y
        // is left unchanged.
        TaskRunner.ForEach(0, y.Length, 4096, (i, j) =>
        {
            for (int k = i; k < j; ++k)
            {
                yy[k] = Math.Log(y[k]);
            }
        });
        return new LogTransformedFunction(x, yy);
    }

    public static LogTransformedFunction CreateLogSorted(double[] x, double[] y)
    {
        if (x.Length != y.Length)
            throw new ArgumentException("Unequal number of x and y values");

        // Sorts x in place and permutes y the same way, then overwrites y with its logarithms, so
        // the caller's own arrays are reordered and changed.
        ListSorter.SortWithItems<double, double>(x, y, null);
        TaskRunner.ForEach(0, y.Length, 4096, (i, j) =>
        {
            for (int k = i; k < j; ++k)
            {
                y[k] = Math.Log(y[k]);
            }
        });
        return new LogTransformedFunction(x, y);
    }

    public static LogTransformedFunction CreateFromSequences(IEnumerable<double> x, IEnumerable<double> y)
    {
        // ToArray makes fresh arrays, so the in-place sort and log in CreateLogSorted never touch
        // the caller's data.
        double[] xx = x.ToArray();
        double[] yy = y.ToArray();
        return CreateLogSorted(xx, yy);
    }

    bool IScalarFunction.IsReversed()
    {
        return true;
    }

    bool IScalarFunction.IsTerminal()
    {
        return false;
    }

    public double Evaluate(double x)
    {
        return Math.Exp(_spline.Interpolate(x));
    }

    public double Differentiate(double x)
    {
        // Chain rule with spline g: d/dx exp(g) = exp(g)·g'. For example, exp(g)=3 and g'=0.5 give
        // 1.5.
        double s = Evaluate(x);
        double ds = _spline.Differentiate(x);
        return s * ds;
    }

    public double Offset(double x)
    {
        double ds = _spline.Differentiate(x);
        double d2s = _spline.Offset(x);
        // Product rule applied to Differentiate = Evaluate·g', with the spline's Offset standing
        // for g''.
        return Differentiate(x) * ds + Evaluate(x) * d2s;
    }

    double IScalarFunction.Transform(double x)
    {
        // Both Transform overloads are reachable only through the interface, and both always
        // throw.
        throw new NotSupportedException();
    }

    double IScalarFunction.Transform(double a, double b)
    {
        throw new NotSupportedException();
    }
}
