/*
 * Builds a scalar function from sampled points: each sample's y is passed through reverseMapping,
 * SeriesQuotient.InterpolateSorted interpolates over the transformed values, and Evaluate applies
 * mapping to each interpolated result. The three factory methods differ only in how they treat the
 * input. The first copies the y values, the second reorders and overwrites the caller's arrays,
 * and the third materializes enumerables first. Only forward evaluation is supported, and the
 * inverse and transform members of IScalarFunction throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ComposedFunction : IScalarFunction
{
    readonly IScalarFunction internalInterpolator;
    readonly Func<double, double> mapping;

    public ComposedFunction(IScalarFunction interpolator, Func<double, double> transformation)
    {
        internalInterpolator = interpolator;
        mapping = transformation;
    }

    public static ComposedFunction CreateFromSamples(
        Func<double, double> mapping,
        Func<double, double> reverseMapping,
        double[] x, double[] y)
    {
        if (x.Length != y.Length)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }
        // A separate array leaves the caller's y untouched, and x is passed on as given without
        // reordering. Example: with mapping Math.Exp and reverseMapping Math.Log, y values 1 and
        // 100 become 0 and about 4.605 before interpolation.
        double[] mapped = new double[y.Length];
        TaskRunner.ParallelFor(0, y.Length, 4096, (start, end) =>
        {
            for (int i = start; i < end; i++)
                mapped[i] = reverseMapping(y[i]);
        });
        return new ComposedFunction(SeriesQuotient.InterpolateSorted(x, mapped), mapping);
    }

    public static ComposedFunction CreateFromUnsortedSamples(
        Func<double, double> mapping,
        Func<double, double> reverseMapping,
        double[] x, double[] y)
    {
        if (x.Length != y.Length)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }
        // Reorders x with y as its items and then overwrites y with its transformed values, so
        // both arrays the caller passed in are changed by this call.
        ListSorter.SortWithItems<double, double>(x, y, null);
        TaskRunner.ParallelFor(0, y.Length, 4096, (start, end) =>
        {
            for (int i = start; i < end; i++)
                y[i] = reverseMapping(y[i]);
        });
        return new ComposedFunction(SeriesQuotient.InterpolateSorted(x, y), mapping);
    }

    public static ComposedFunction CreateFromEnumerables(
        Func<double, double> mapping,
        Func<double, double> reverseMapping,
        IEnumerable<double> x, IEnumerable<double> y)
    {
        // ToArray gives fresh arrays, so the in-place work of CreateFromUnsortedSamples leaves the
        // caller's sequences unchanged.
        return CreateFromUnsortedSamples(mapping, reverseMapping, x.ToArray(), y.ToArray());
    }

    bool IScalarFunction.IsReversed()
    {
        return false;
    }

    bool IScalarFunction.IsTerminal()
    {
        return false;
    }

    public double Evaluate(double x)
    {
        return mapping(internalInterpolator.Evaluate(x));
    }

    double IScalarFunction.Invert(double y)
    {
        throw new NotSupportedException();
    }

    double IScalarFunction.Offset(double y)
    {
        throw new NotSupportedException();
    }

    double IScalarFunction.Transform(double y)
    {
        throw new NotSupportedException();
    }

    double IScalarFunction.Transform(double y, double z)
    {
        throw new NotSupportedException();
    }
}
