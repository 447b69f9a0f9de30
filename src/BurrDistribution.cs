/*
 * Models a three-parameter distribution on [0, ∞) whose cumulative probability is 1 − (1 +
 * (x/scale)^shape)^−power, and gives its moments, density, cumulative probability and random
 * samples. Each instance holds three read-only parameters, checked once by AreParametersValid in
 * the constructor, plus a replaceable Random that the instance sampling methods draw from. The
 * static overloads run the same check on each call and then share the private Unchecked helpers
 * with the instance methods. The instance methods skip the check because the fields were validated
 * at construction. Sampling inverts the cumulative formula on a uniform draw.
 */
using System;
using System.Collections.Generic;
using MathNet.Numerics.Random;

/// <summary>
/// Three-parameter distribution defined by a scale and two shape parameters.
/// </summary>
internal sealed class BurrDistribution : IDoubleSeries, IMetricSource, IRandomSource
{
    /// <summary>
    /// _random is the only mutable field; both the constructor and SetRandom replace null with
    /// SystemRandomSource.Default, so it is never null after either runs.
    /// </summary>
    private Random _random;
    private readonly double _scale;
    private readonly double _shape;
    private readonly double _power;

    public BurrDistribution(double scale, double shape, double power, Random randomSource = null)
    {
        // The check runs before any field is assigned, so no instance exists with a non-finite or
        // non-positive parameter; StringResolver supplies the message text.
        if (!AreParametersValid(scale, shape, power))
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }
        _random = randomSource ?? SystemRandomSource.Default;
        _scale = scale;
        _shape = shape;
        _power = power;
    }

    public double Scale()
    {
        return _scale;
    }

    public double Shape()
    {
        return _shape;
    }

    public double Power()
    {
        return _power;
    }

    public override string ToString()
    {
        return string.Format(StringResolver.GetString(-1079752582), Scale(), Shape(), (object)Power());
    }

    public static bool AreParametersValid(double scale, double shape, double power)
    {
        // NaN and infinities fail IsFinite, and zero fails the strict comparisons, so for example
        // (1, 0, 2) is rejected.
        bool allFinite = Numerics2.IsFinite(scale) && Numerics2.IsFinite(shape) && Numerics2.IsFinite(power);
        return allFinite && scale > 0d && shape > 0d && power > 0d;
    }

    public Random GetRandom()
    {
        return _random;
    }

    public void SetRandom(Random random)
    {
        _random = random ?? SystemRandomSource.Default;
    }

    /// <summary>
    /// Mean of the distribution.
    /// </summary>
    public double Minimum()
    {
        // Computes scale · Γ(1 + 1/shape) · Γ(power − 1/shape) / Γ(power); the argument of the
        // last gamma is positive only when shape · power exceeds 1.
        return 1d / MathUtil2.Gamma(Power()) * Scale() * MathUtil2.Gamma(1d + 1d / Shape()) * MathUtil2.Gamma(Power() - 1d / Shape());
    }

    /// <summary>
    /// Variance of the distribution.
    /// </summary>
    public double Maximum()
    {
        // The second raw moment follows the same gamma pattern with 2/shape and scale squared, and
        // needs shape · power above 2 for a positive argument; scale 1, shape 2, power 2 gives
        // Γ(2)·Γ(1)/Γ(2) = 1.
        double secondMoment = 1d / MathUtil2.Gamma(Power()) * Math.Pow(Scale(), 2d) * MathUtil2.Gamma(1d + 2d / Shape()) * MathUtil2.Gamma(Power() - 2d / Shape());
        // This is the same expression as Minimum, and the two must stay identical for the variance
        // to be right.
        double mean = 1d / MathUtil2.Gamma(Power()) * Scale() * MathUtil2.Gamma(1d + 1d / Shape()) * MathUtil2.Gamma(Power() - 1d / Shape());
        return secondMoment - Math.Pow(mean, 2d);
    }

    /// <summary>
    /// Standard deviation of the distribution.
    /// </summary>
    public double Average()
    {
        return Math.Sqrt(Maximum());
    }

    public double Mode()
    {
        // Evaluates scale·((shape − 1)/(shape·power + 1))^(1/shape); with shape 1 the base is 0
        // and the mode is 0.
        return Scale() * Math.Pow((Shape() - 1d) / (Shape() * Power() + 1d), 1d / Shape());
    }

    /// <summary>
    /// Smallest value of the support.
    /// </summary>
    public double Minimum3()
    {
        return 0d;
    }

    /// <summary>
    /// Largest value of the support.
    /// </summary>
    public double Maximum3()
    {
        return double.PositiveInfinity;
    }

    public double Spread()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Skewness of the distribution.
    /// </summary>
    public double Variance()
    {
        // Combines the third raw moment with mean μ and variance σ² as (E[X³] − 3μσ² − μ³)/σ³;
        // RawMoment(3) throws when 3 exceeds shape · power.
        double mean = Minimum();
        double variance = Maximum();
        double deviation = Average();
        return (RawMoment(3d) - 3d * mean * variance - mean * mean * mean) / (deviation * deviation * deviation);
    }

    /// <summary>
    /// Median of the distribution.
    /// </summary>
    public double Deviation()
    {
        // Solves cumulative probability = 1/2: (1 + (x/scale)^shape)^power = 2 gives x =
        // scale·(2^(1/power) − 1)^(1/shape), so with all parameters 1 the median is 1.
        return Scale() * Math.Pow(Math.Pow(2d, 1d / Power()) - 1d, 1d / Shape());
    }

    public double Sample()
    {
        // The instance sampling methods pass the already validated fields and the current _random
        // to the unchecked helpers.
        return SampleUnchecked(_random, Scale(), Shape(), Power());
    }

    public void SampleInto(double[] values)
    {
        FillUnchecked(_random, values, Scale(), Shape(), Power());
    }

    public IEnumerable<double> SampleSequence()
    {
        return SequenceUnchecked(_random, Scale(), Shape(), Power());
    }

    public static double Sample(Random random, double scale, double shape, double power)
    {
        // The static overloads have no constructor check behind them, so each call validates its
        // own parameters.
        if (!AreParametersValid(scale, shape, power))
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }
        return SampleUnchecked(random, scale, shape, power);
    }

    public static void SampleInto(Random random, double[] values, double scale, double shape, double power)
    {
        if (!AreParametersValid(scale, shape, power))
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }
        FillUnchecked(random, values, scale, shape, power);
    }

    /// <summary>
    /// This overload is not an iterator, so its check runs as soon as it is called rather than at
    /// first enumeration of the returned sequence.
    /// </summary>
    public static IEnumerable<double> SampleSequence(Random random, double scale, double shape, double power)
    {
        if (!AreParametersValid(scale, shape, power))
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }
        return SequenceUnchecked(random, scale, shape, power);
    }

    private static double SampleUnchecked(Random random, double scale, double shape, double power)
    {
        // Setting u = 1 − (1 + (x/scale)^shape)^−power and solving gives x = scale·((1 −
        // u)^(−1/power) − 1)^(1/shape).
        double inversePower = 1d / power;
        double inverseShape = 1d / shape;
        // NextDouble returns values in [0, 1), so 1 − uniform lies in (0, 1] and the inner power
        // stays finite, while uniform 0 yields 0; scale 1, shape 1, power 1 with uniform 0.5 gives
        // 2 − 1 = 1.
        double uniform = random.NextDouble();
        return scale * Math.Pow(Math.Pow(1d - uniform, -inversePower) - 1d, inverseShape);
    }

    private static void FillUnchecked(Random random, double[] values, double scale, double shape, double power)
    {
        // An empty array returns without drawing any uniforms from random.
        if (values.Length == 0)
        {
            return;
        }
        double inversePower = 1d / power;
        double inverseShape = 1d / shape;
        // All uniforms are drawn in one batch of values.Length, and each element then gets the
        // same transform as SampleUnchecked.
        double[] uniforms = SampleUtilities.NextDoubles(random, values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = scale * Math.Pow(Math.Pow(1d - uniforms[i], -inversePower) - 1d, inverseShape);
        }
    }

    private static IEnumerable<double> SequenceUnchecked(Random random, double scale, double shape, double power)
    {
        // The sequence is endless and lazy, so callers must bound it; every element is drawn on
        // enumeration from the Random that was passed in at call time.
        while (true)
        {
            yield return SampleUnchecked(random, scale, shape, power);
        }
    }

    public double RawMoment(double order)
    {
        // Orders above shape · power are rejected, because the moment's gamma argument power −
        // order/shape would be negative there.
        if (order > Power() * Shape())
        {
            throw new ArgumentException(StringResolver.GetString(-1079752684));
        }
        // (order/shape)·Γ(order/shape) equals Γ(1 + order/shape), so with order 1 this reproduces
        // the mean formula used by Minimum.
        double factor = order / Shape() * MathUtil2.Gamma(order / Shape()) * MathUtil2.Gamma(Power() - order / Shape());
        return Math.Pow(Scale(), order) * factor / MathUtil2.Gamma(Power());
    }

    public double Pdf(double x)
    {
        return PdfUnchecked(Scale(), Shape(), Power(), x);
    }

    public double LogPdf(double x)
    {
        return LogPdfUnchecked(Scale(), Shape(), Power(), x);
    }

    /// <summary>
    /// Cumulative probability at x.
    /// </summary>
    public double Scale(double x)
    {
        // This overload of the parameterless Scale accessor returns the cumulative probability at
        // x.
        return CdfUnchecked(Scale(), Shape(), Power(), x);
    }

    public static double Pdf(double scale, double shape, double power, double x)
    {
        if (!AreParametersValid(scale, shape, power))
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }
        return PdfUnchecked(scale, shape, power, x);
    }

    public static double LogPdf(double scale, double shape, double power, double x)
    {
        if (!AreParametersValid(scale, shape, power))
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }
        return LogPdfUnchecked(scale, shape, power, x);
    }

    public static double Cdf(double scale, double shape, double power, double x)
    {
        if (!AreParametersValid(scale, shape, power))
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }
        return CdfUnchecked(scale, shape, power, x);
    }

    /// <summary>
    /// Negative x lies outside the support and gives zero. At x = 0 with shape below 1, Math.Pow(0,
    /// negative) is +Infinity. With scale 1, shape 1 and power 1, the density at x = 1 is 1/2² =
    /// 0.25.
    /// </summary>
    private static double PdfUnchecked(double scale, double shape, double power, double x)
    {
        if (x < 0d)
        {
            return 0d;
        }
        // With shape 1 the factor (x/scale)^0 is 1, so the numerator reduces to power/scale.
        double numerator = power * shape / scale * Math.Pow(x / scale, shape - 1d);
        double denominator = Math.Pow(1d + Math.Pow(x / scale, shape), power + 1d);
        return numerator / denominator;
    }

    private static double LogPdfUnchecked(double scale, double shape, double power, double x)
    {
        // The log is taken of the computed density, so x < 0 gives log 0 = −∞.
        return Math.Log(PdfUnchecked(scale, shape, power, x));
    }

    private static double CdfUnchecked(double scale, double shape, double power, double x)
    {
        if (x < 0d)
        {
            return 0d;
        }
        // With scale 1, shape 1, power 1, x = 1 gives 1 − 1/2 = 0.5, which matches the median; x =
        // 0 gives 0.
        double denominator = Math.Pow(1d + Math.Pow(x / scale, shape), power);
        return 1d - 1d / denominator;
    }
}
