using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Barycentric rational interpolation over a set of sample points
/// </summary>
internal sealed class BarycentricInterpolator : IScalarFunction
{
    private readonly double[] m_points;
    private readonly double[] m_values;
    private readonly double[] m_weights;

    public BarycentricInterpolator(double[] points, double[] values, double[] weights)
    {
        if (points.Length != values.Length || points.Length != weights.Length)
            throw new ArgumentException(StringResolver.GetString(-1079752253));

        if (points.Length < 1)
            throw new ArgumentException(StringResolver.GetString(-1079723710), StringResolver.GetString(-1079723774));

        m_points = points;
        m_values = values;
        m_weights = weights;
    }

    public static BarycentricInterpolator CreateBinomialWeights(double[] points, double[] values)
    {
        if (points.Length != values.Length)
            throw new ArgumentException(StringResolver.GetString(-1079752253));

        if (points.Length < 1)
            throw new ArgumentException(StringResolver.GetString(-1079723710), StringResolver.GetString(-1079723753));

        double[] weights = new double[points.Length];
        weights[0] = 1d;
        for (int i = 1; i < weights.Length; i++)
        {
            weights[i] = -(weights[i - 1] * (weights.Length - i)) / i;
        }

        return new BarycentricInterpolator(points, values, weights);
    }

    public static BarycentricInterpolator CreateSorted(double[] points, double[] values)
    {
        if (points.Length != values.Length)
            throw new ArgumentException(StringResolver.GetString(-1079752253));

        ListSorter.SortWithItems<double, double>(points, values, null);
        return CreateBinomialWeights(points, values);
    }

    public static BarycentricInterpolator FromEnumerables(IEnumerable<double> points, IEnumerable<double> values)
    {
        return CreateSorted(points.ToArray(), values.ToArray());
    }

    public static BarycentricInterpolator FromUniformRange(double start, double end, IEnumerable<double> values)
    {
        double[] samples = values as double[] ?? values.ToArray();
        return CreateBinomialWeights(RandomVectorFactory.CreateUniform(samples.Length, start, end), samples);
    }

    public static BarycentricInterpolator CreateFiniteDifference(double[] points, double[] values, int order)
    {
        if (points.Length != values.Length)
            throw new ArgumentException(StringResolver.GetString(-1079752253));

        if (points.Length < 1)
            throw new ArgumentException(StringResolver.GetString(-1079723710), StringResolver.GetString(-1079723732));

        if (0 > order || points.Length <= order)
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079723743));

        double[] weights = new double[points.Length];
        double sign = (order & 1) == 1 ? -1d : 1d;
        for (int k = 0; k < points.Length; k++)
        {
            double sum = 0d;
            for (int i = Math.Max(k - order, 0); i <= Math.Min(k, weights.Length - 1 - order); i++)
            {
                double product = 1d;
                for (int j = i; j <= i + order; j++)
                {
                    if (j != k)
                        product /= Math.Abs(points[k] - points[j]);
                }
                sum += product;
            }

            weights[k] = sign * sum;
            sign = -sign;
        }

        return new BarycentricInterpolator(points, values, weights);
    }

    public static BarycentricInterpolator CreateSortedFiniteDifference(double[] points, double[] values, int order)
    {
        if (points.Length != values.Length)
            throw new ArgumentException(StringResolver.GetString(-1079752253));

        ListSorter.SortWithItems<double, double>(points, values, null);
        return CreateFiniteDifference(points, values, order);
    }

    public static BarycentricInterpolator FromEnumerablesWithOrder(IEnumerable<double> points, IEnumerable<double> values, int order)
    {
        return CreateSortedFiniteDifference(points.ToArray(), values.ToArray(), order);
    }

    public static BarycentricInterpolator CreateDefault(double[] points, double[] values)
    {
        return CreateFiniteDifference(points, values, Math.Min(3, points.Length - 1));
    }

    public static BarycentricInterpolator CreateSortedDefault(double[] points, double[] values)
    {
        return CreateSortedFiniteDifference(points, values, Math.Min(3, points.Length - 1));
    }

    public static BarycentricInterpolator FromSortedEnumerables(IEnumerable<double> points, IEnumerable<double> values)
    {
        double[] samplePoints = points.ToArray();
        int order = Math.Min(3, samplePoints.Length - 1);
        return CreateSortedFiniteDifference(samplePoints, values.ToArray(), order);
    }

    bool IScalarFunction.IsReversed()
    {
        return false;
    }

    bool IScalarFunction.IsTerminal()
    {
        return false;
    }

    public double Evaluate(double t)
    {
        if (m_points.Length == 1)
            return m_values[0];

        int closest = 0;
        double offset = t - m_points[0];
        for (int i = 1; i < m_points.Length; i++)
        {
            if (Math.Abs(t - m_points[i]) < Math.Abs(offset))
            {
                offset = t - m_points[i];
                closest = i;
            }
        }

        if (offset == 0d)
            return m_values[closest];

        if (Math.Abs(offset) > 1e-150)
        {
            closest = -1;
            offset = 1d;
        }

        double numerator = 0d;
        double denominator = 0d;
        for (int i = 0; i < m_points.Length; i++)
        {
            if (i != closest)
            {
                double weight = offset * m_weights[i] / (t - m_points[i]);
                numerator += weight * m_values[i];
                denominator += weight;
            }
            else
            {
                double weight = m_weights[i];
                numerator += weight * m_values[i];
                denominator += weight;
            }
        }

        return numerator / denominator;
    }

    double IScalarFunction.Differentiate(double t)
    {
        throw new NotSupportedException();
    }

    double IScalarFunction.Offset(double t)
    {
        throw new NotSupportedException();
    }

    double IScalarFunction.Transform(double t)
    {
        throw new NotSupportedException();
    }

    double IScalarFunction.Transform(double a, double b)
    {
        throw new NotSupportedException();
    }
}
