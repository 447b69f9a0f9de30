using MathNet.Numerics;
using MathNet.Numerics.Random;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Chi distribution, parameterised by its degrees of freedom.
/// </summary>
internal sealed class ChiSquared
    : IDoubleSeries, IMetricSource, IRandomSource
{
    /// <summary>
    /// Not readonly because SetRandom replaces the generator after construction.
    /// </summary>
    System.Random _random;
    readonly double _freedom;

    /// <summary>
    /// Initializes a new instance of the <see cref="ChiSquared"/> class.
    /// </summary>
    /// <param name="freedom">The degrees of freedom (k) for the distribution. Range: k &gt; 0.</param>
    /// <exception cref="ArgumentException">If <paramref name="freedom"/> is not in the valid range.</exception>
    public ChiSquared(double freedom)
    {
        // NaN fails the "> 0" comparison and is rejected here, while positive infinity passes.
        if (!IsValidDegreesOfFreedom(freedom))
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        _random = MathNet.Numerics.Random.SystemRandomSource.Default;
        _freedom = freedom;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChiSquared"/> class.
    /// </summary>
    /// <param name="freedom">The degrees of freedom (k) for the distribution. Range: k &gt; 0.</param>
    /// <param name="randomSource">The random number generator which is used to draw random samples.</param>
    /// <exception cref="ArgumentException">If <paramref name="freedom"/> is not in the valid range.</exception>
    public ChiSquared(double freedom, System.Random randomSource)
    {
        if (!IsValidDegreesOfFreedom(freedom))
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        // A null source falls back to the shared default generator, so _random is never null.
        _random = randomSource ?? MathNet.Numerics.Random.SystemRandomSource.Default;
        _freedom = freedom;
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        return string.Format(StringResolver.GetString(-1079750789), _freedom);
    }

    /// <summary>
    /// Tests whether the provided value is a valid parameter for this distribution.
    /// </summary>
    /// <param name="freedom">The degrees of freedom (k) for the distribution. Range: k &gt; 0.</param>
    public static bool IsValidDegreesOfFreedom(double freedom)
    {
        return freedom > 0.0;
    }

    /// <summary>
    /// Gets the degrees of freedom (k) of the distribution.
    /// </summary>
    public double GetDegreesOfFreedom()
    {
        return _freedom;
    }

    /// <summary>
    /// Gets the random number generator which is used to draw random samples.
    /// </summary>
    public System.Random GetRandom()
    {
        return _random;
    }

    /// <summary>
    /// Sets the random number generator which is used to draw random samples.
    /// </summary>
    public void SetRandom(System.Random value)
    {
        // Null falls back to the default generator, keeping _random non-null for the sampling
        // methods.
        _random = value ?? MathNet.Numerics.Random.SystemRandomSource.Default;
    }

    /// <summary>
    /// Gets the mean of the distribution.
    /// </summary>
    public double Minimum()
    {
        // Mean sqrt(2)·Γ((k+1)/2)/Γ(k/2). For k = 1: 1.414·Γ(1)/Γ(0.5) = 1.414/1.772 ≈ 0.798.
        return Constants.Sqrt2 * (MathUtil2.Gamma((_freedom + 1.0) / 2.0) / MathUtil2.Gamma(_freedom / 2.0));
    }

    /// <summary>
    /// Gets the variance of the distribution.
    /// </summary>
    public double Maximum()
    {
        // Variance k − μ². For k = 1: 1 − 0.798² ≈ 0.363.
        return _freedom - Minimum() * Minimum();
    }

    /// <summary>
    /// Gets the standard deviation of the distribution.
    /// </summary>
    public double Average()
    {
        return Math.Sqrt(Maximum());
    }

    /// <summary>
    /// Gets the entropy of the distribution.
    /// </summary>
    public double Spread()
    {
        // Entropy lnΓ(k/2) + (k − ln2 − (k−1)·ψ(k/2))/2, with ψ the digamma function.
        return MathUtil2.GammaLn(_freedom / 2.0) + (_freedom - Math.Log(2.0) - (_freedom - 1.0) * MathUtil2.DiGamma(_freedom / 2.0)) / 2.0;
    }

    /// <summary>
    /// Gets the skewness of the distribution.
    /// </summary>
    public double Variance()
    {
        // Skewness μ·(1 − 2σ²)/σ³. It is built from the methods above, so it inherits their Gamma
        // evaluations.
        double sigma = Average();
        return Minimum() * (1.0 - 2.0 * (sigma * sigma)) / (sigma * sigma * sigma);
    }

    /// <summary>
    /// Gets the mode of the distribution.
    /// </summary>
    /// <exception cref="NotSupportedException">If the degrees of freedom are smaller than 1.0 (the mode is undefined then).</exception>
    public double Mode()
    {
        // For k < 1 the square root below would have a negative argument, so this throws instead
        // of returning NaN.
        if (_freedom < 1.0)
        {
            throw new NotSupportedException();
        }

        return Math.Sqrt(_freedom - 1.0);
    }

    /// <summary>
    /// Gets the median of the distribution, which is not supported.
    /// </summary>
    /// <exception cref="NotSupportedException">Always.</exception>
    public double Deviation()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Gets the smallest element in the domain of the distribution which can be represented by a double.
    /// </summary>
    public double Minimum2()
    {
        return 0.0;
    }

    /// <summary>
    /// Gets the largest element in the domain of the distribution which can be represented by a double.
    /// </summary>
    public double Maximum2()
    {
        return Double.PositiveInfinity;
    }

    /// <summary>
    /// Computes the probability density of the distribution (PDF) at <paramref name="x"/>.
    /// </summary>
    public double Density(double x)
    {
        return ComputeDensity(_freedom, x);
    }

    /// <summary>
    /// Computes the log probability density of the distribution (lnPDF) at <paramref name="x"/>.
    /// </summary>
    public double LogDensity(double x)
    {
        return ComputeLogDensity(_freedom, x);
    }

    /// <summary>
    /// Computes the cumulative distribution (CDF) of the distribution at <paramref name="x"/>.
    /// </summary>
    public double Scale(double x)
    {
        return ComputeCumulativeDistribution(_freedom, x);
    }

    /// <summary>
    /// Generates a sample from the distribution.
    /// </summary>
    /// <returns>a random number from the distribution.</returns>
    public double Sample()
    {
        return SampleSquaredUnchecked(_random, (int)_freedom);
    }

    /// <summary>
    /// Fills an array with samples generated from the distribution.
    /// </summary>
    public void FillSamples(double[] values)
    {
        SamplesUnchecked(_random, values, (int)_freedom);
    }

    /// <summary>
    /// Generates a sequence of samples from the distribution.
    /// </summary>
    /// <returns>a sequence of samples from the distribution.</returns>
    public IEnumerable<double> Samples()
    {
        return SamplesUnchecked(_random, (int)_freedom);
    }

    /// <summary>
    /// Samples a chi variable as the root of a sum of squared standard normal samples.
    /// </summary>
    /// <param name="freedom">The number of standard normal samples to combine.</param>
    /// <returns>A chi variable.</returns>
    static double SampleSquaredUnchecked(System.Random rnd, int freedom)
    {
        double chiSum = 0.0;
        for (int i = 0; i < freedom; i++)
        {
            chiSum += Math.Pow(GaussianSource.Sample(rnd, 0.0, 1.0), 2);
        }

        return Math.Sqrt(chiSum);
    }


    /// <summary>
    /// Fills an array with samples from the distribution.
    /// </summary>
    static void SamplesUnchecked(System.Random rnd, double[] values, int freedom)
    {
        // Each output value owns a contiguous block of "freedom" normals starting at i·freedom.
        // Parallel chunks therefore read disjoint slices and write only their own values[i].
        var standard = new double[values.Length * freedom];

        // Fill the array with gaussian distributed values
        GaussianSource.FillSamples(rnd, standard, 0.0, 1.0);

        // Work is split into chunks of 4096 output values.
        TaskRunner.TryParallelFor
        (
            0,
            values.Length,
            4096,
            (start, end) =>
            {
                for (int i = start; i < end; i++)
                {
                    int offset = i * freedom;
                    double sum = 0.0;
                    for (int j = 0; j < freedom; j++)
                    {
                        sum += standard[offset + j] * standard[offset + j];
                    }

                    values[i] = Math.Sqrt(sum);
                }
            }
        );
    }

    /// <summary>
    /// Generates an endless sequence of samples from the distribution.
    /// </summary>
    /// <returns>a sequence of samples from the distribution.</returns>
    static IEnumerable<double> SamplesUnchecked(System.Random rnd, int freedom)
    {
        // The sequence is infinite, so callers must bound it, for example with Take.
        while (true)
        {
            yield return SampleSquaredUnchecked(rnd, freedom);
        }
    }

    /// <summary>
    /// Computes the probability density of the distribution (PDF) at x.
    /// </summary>
    /// <param name="freedom">The degrees of freedom (k) for the distribution. Range: k &gt; 0.</param>
    /// <param name="x">The location at which to compute the density.</param>
    /// <returns>the density at <paramref name="x"/>.</returns>
    /// <seealso cref="ComputeLogDensity(double,double)"/>
    public static double ComputeDensity(double freedom, double x)
    {
        if (freedom <= 0.0)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        if (Double.IsPositiveInfinity(freedom) || Double.IsPositiveInfinity(x) || x == 0.0)
        {
            return 0.0;
        }

        // For large k the separate powers and Gamma(k/2) in the direct formula can overflow or
        // underflow. Exponentiating the log form keeps the terms combined.
        if (freedom > 160.0)
        {
            return Math.Exp(ComputeLogDensity(freedom, x));
        }

        return (Math.Pow(2, 1 - freedom/2) * Math.Pow(x, freedom - 1) * Math.Exp(-x*x/2))/MathUtil2.Gamma(freedom/2);
    }

    /// <summary>
    /// Computes the log probability density of the distribution (lnPDF) at x.
    /// </summary>
    /// <param name="freedom">The degrees of freedom (k) for the distribution. Range: k &gt; 0.</param>
    /// <param name="x">The location at which to compute the density.</param>
    /// <returns>the log density at <paramref name="x"/>.</returns>
    /// <seealso cref="ComputeDensity(double,double)"/>
    public static double ComputeLogDensity(double freedom, double x)
    {
        if (freedom <= 0.0)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        if (Double.IsPositiveInfinity(freedom) || Double.IsPositiveInfinity(x) || x == 0.0)
        {
            return Double.NegativeInfinity;
        }

        return (1 - freedom/2)*Math.Log(2) + (freedom - 1)*Math.Log(x) - x*x/2 - MathUtil2.GammaLn(freedom/2);
    }

    /// <summary>
    /// Computes the cumulative distribution (CDF) of the distribution at x.
    /// </summary>
    /// <param name="freedom">The degrees of freedom (k) for the distribution. Range: k &gt; 0.</param>
    /// <returns>The cumulative distribution at location <paramref name="x"/>.</returns>
    public static double ComputeCumulativeDistribution(double freedom, double x)
    {
        if (freedom <= 0.0)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        if (Double.IsPositiveInfinity(freedom) || Double.IsPositiveInfinity(x))
        {
            return 1.0;
        }

        // Chi CDF is P(k/2, x²/2). For k = 2, x = 1: P(1, 0.5) = 1 − e^−0.5 ≈ 0.393.
        return MathUtil2.GammaLowerRegularized(freedom/2, x*x/2);
    }

    /// <summary>
    /// Generates a sample from the distribution using the given random source.
    /// </summary>
    /// <returns>a random number from the distribution.</returns>
    public static double SampleChiSquared(System.Random rnd, int freedom)
    {
        if (freedom <= 0)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        return SampleSquaredUnchecked(rnd, freedom);
    }

    /// <summary>
    /// Generates a sequence of samples from the distribution using the given random source.
    /// </summary>
    /// <returns>a sequence of samples from the distribution.</returns>
    public static IEnumerable<double> EnumerateChiSquared(System.Random rnd, int freedom)
    {
        // This method is not an iterator, so the argument check runs at call time. The lazy
        // iterator it returns would otherwise defer the exception until the first MoveNext.
        if (freedom <= 0)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        return SamplesUnchecked(rnd, freedom);
    }

    /// <summary>
    /// Fills an array with samples from the distribution using the given random source.
    /// </summary>
    public static void FillChiSquared(System.Random rnd, double[] values, int freedom)
    {
        if (freedom <= 0)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        SamplesUnchecked(rnd, values, freedom);
    }

    /// <summary>
    /// Generates a sample from the distribution.
    /// </summary>
    /// <returns>a random number from the distribution.</returns>
    public static double SampleChiSquaredDefault(int freedom)
    {
        if (freedom <= 0)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }
        return SampleSquaredUnchecked(SystemRandomSource.Default, freedom);
    }

    /// <summary>
    /// Generates a sequence of samples from the distribution.
    /// </summary>
    /// <returns>a sequence of samples from the distribution.</returns>
    public static IEnumerable<double> EnumerateChiSquaredDefault(int freedom)
    {
        // Validated eagerly here, for the same reason as EnumerateChiSquared.
        if (freedom <= 0)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        return SamplesUnchecked(SystemRandomSource.Default, freedom);
    }

    /// <summary>
    /// Fills an array with samples from the distribution.
    /// </summary>
    public static void FillChiSquaredDefault(double[] values, int freedom)
    {
        if (freedom <= 0)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        SamplesUnchecked(SystemRandomSource.Default, values, freedom);
    }
}
