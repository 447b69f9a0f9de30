using System;
using System.Collections.Generic;
using MathNet.Numerics.Random;

/// <summary>
/// Discrete univariate geometric distribution: the number of trials up to and including the first success.
/// </summary>
/// <remarks>The distribution will use the <see cref="SystemRandomSource"/> by default.
/// Users can set the random number generator by using <see cref="SetRandom"/>.
/// </remarks>
internal sealed partial class GeometricDistribution : ISampleBuffer, IMetricSource, IRandomSource
{
    /// <summary>
    /// Not readonly so SetRandom can swap the generator. It is never null, because every assignment
    /// falls back to SystemRandomSource.Default.
    /// </summary>
    System.Random _random;
    readonly double _p;

    /// <summary>
    /// Initializes a new instance of the <see cref="GeometricDistribution"/> class.
    /// The distribution will
    /// use the <see cref="SystemRandomSource"/> by default.
    /// </summary>
    /// <param name="p">The probability of success, 0  ≤  <c>p</c> ≤ 1.</param>
    /// <exception cref="ArgumentException">If <paramref name="p"/> is smaller than 0.0 or larger than 1.0.</exception>
    public GeometricDistribution(double p)
    {
        if (!IsValidProbability(p))
        {
            throw new ArgumentException("p in [0,1]");
        }

        _random = SystemRandomSource.Default;
        _p = p;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GeometricDistribution"/> class.
    /// The distribution will
    /// use the given <see cref="System.Random"/>.
    /// </summary>
    /// <param name="p">The probability of success, 0  ≤  <c>p</c> ≤ 1.</param>
    /// <param name="randomSource">The random number generator which is used to draw random samples. If null, the default random number generator will be used.</param>
    /// <exception cref="ArgumentException">If <paramref name="p"/> is smaller than 0.0 or larger than 1.0.</exception>
    public GeometricDistribution(double p, System.Random randomSource)
    {
        if (!IsValidProbability(p))
        {
            throw new ArgumentException("p in [0,1]");
        }

        _random = randomSource ?? SystemRandomSource.Default;
        _p = p;
    }

    public override string ToString()
    {
        return $"Bernoulli(p = {_p})";
    }

    /// <summary>
    /// Tests whether the provided value is a valid parameter for this distribution.
    /// </summary>
    /// <param name="p">The probability of success, 0  ≤  <c>p</c> ≤ 1.</param>
    public static bool IsValidProbability(double p)
    {
        return p >= 0.0 && p <= 1.0;
    }

    #region Parameters

    /// <summary>
    /// Gets the probability of success p.
    /// </summary>
    public double Probability()
    {
        return _p;
    }

    /// <summary>
    /// Gets the random number generator which is used to draw random samples.
    /// </summary>
    public System.Random GetRandom()
    {
        return _random;
    }

    /// <summary>
    /// Sets the random number generator which is used to draw random samples. If null, the default random number generator will be used.
    /// </summary>
    public void SetRandom(System.Random random)
    {
        _random = random ?? SystemRandomSource.Default;
    }

    #endregion Parameters

    #region Distribution Properties

    /// <summary>
    /// Gets the mean of the distribution.
    /// </summary>
    public double Minimum()
    {
        // Worked example for p = 0.25: mean 4, variance 0.75 / 0.0625 = 12, standard deviation
        // sqrt(0.75) / 0.25 ≈ 3.46. At p = 0 this divides by zero and gives positive infinity.
        return 1.0 / _p;
    }

    /// <summary>
    /// Gets the variance of the distribution.
    /// </summary>
    public double Maximum()
    {
        return (1.0 - _p) / (_p * _p);
    }

    /// <summary>
    /// Gets the standard deviation of the distribution.
    /// </summary>
    public double Average()
    {
        return Math.Sqrt(1.0 - _p) / _p;
    }

    /// <summary>
    /// Gets the entropy of the distribution.
    /// </summary>
    public double Spread()
    {
        // Uses base-2 logarithms, so the result is in bits. For p = 0.5 it is (0.5 + 0.5) / 0.5 =
        // 2.
        return (-_p * Math.Log(_p, 2.0) - (1.0 - _p) * Math.Log(1.0 - _p, 2.0)) / _p;
    }

    /// <summary>
    /// Gets the skewness of the distribution.
    /// </summary>
    public double Variance()
    {
        // For p = 0.25: 1.75 / sqrt(0.75) ≈ 2.02.
        return (2.0 - _p) / Math.Sqrt(1.0 - _p);
    }

    /// <summary>
    /// Gets the mode of the distribution.
    /// </summary>
    public int Width()
    {
        return 1;
    }

    /// <summary>
    /// Gets the median of the distribution.
    /// </summary>
    public double Deviation()
    {
        // Without this guard the formula below divides by ln(1) = 0 and yields negative infinity.
        if (_p == 0.0)
        {
            return double.PositiveInfinity;
        }

        // With p = 1 the logarithm below is ln(0) = negative infinity. The quotient would then be
        // 0 and its ceiling 0, which lies below the smallest value of the domain.
        if (_p == 1.0)
        {
            return 1.0;
        }

        // This is the smallest k with P(X ≤ k) ≥ 1/2. For p = 0.25: 0.693 / 0.288 ≈ 2.41, rounded
        // up to 3.
        return Math.Ceiling(-0.6931471805599453 / Math.Log(1.0 - _p));
    }

    /// <summary>
    /// Gets the smallest element in the domain of the distribution.
    /// </summary>
    public int Height()
    {
        return 1;
    }

    /// <summary>
    /// Gets the largest element in the domain of the distribution which can be represented by a 32 bit integer.
    /// </summary>
    public int Channels()
    {
        // The domain has no upper bound; int.MaxValue is only the largest value an int can hold.
        return int.MaxValue;
    }

    #endregion Distribution Properties

    #region Distribution Methods

    /// <summary>
    /// Gets the probability mass (PMF) at <paramref name="k"/>, i.e. P(X = <paramref name="k"/>).
    /// </summary>
    /// <param name="k">The location at which to compute the probability mass function.</param>
    public double GetSample(int k)
    {
        // Values below 1 lie outside the domain, so their mass is zero.
        if (k <= 0)
        {
            return 0.0;
        }

        // For p = 0.25, k = 3: 0.75² × 0.25 = 0.140625.
        return Math.Pow(1.0 - _p, k - 1) * _p;
    }

    /// <summary>
    /// Gets the log probability mass (lPMF) at <paramref name="k"/>, i.e. ln(P(X = <paramref name="k"/>)).
    /// </summary>
    /// <param name="k">The location at which to compute the log probability mass function.</param>
    public double GetAverage(int k)
    {
        // Returns ln(0) for values outside the domain, matching the zero mass that GetSample
        // returns.
        if (k <= 0)
        {
            return double.NegativeInfinity;
        }

        return (k - 1) * Math.Log(1.0 - _p) + Math.Log(_p);
    }

    /// <summary>
    /// Computes the cumulative distribution (CDF) at <paramref name="x"/>, i.e. P(X ≤ <paramref name="x"/>).
    /// </summary>
    /// <param name="x">The location at which to compute the cumulative distribution function.</param>
    public double Scale(double x)
    {
        // This is one minus the chance that the first x trials all fail. For p = 0.25, x = 2: 1 −
        // 0.5625 = 0.4375.
        return 1.0 - Math.Pow(1.0 - _p, x);
    }

    /// <summary>
    /// Computes the probability mass (PMF) at <paramref name="k"/>.
    /// </summary>
    /// <param name="p">The probability of success, 0  ≤  <c>p</c> ≤ 1.</param>
    /// <param name="k">The location at which to compute the probability mass function.</param>
    public static double ProbabilityMass(double p, int k)
    {
        // Static members have no constructor-checked _p, so each one validates p before use.
        if (!IsValidProbability(p))
        {
            throw new ArgumentException("p in [0,1]");
        }

        if (k <= 0)
        {
            return 0.0;
        }

        return Math.Pow(1.0 - p, k - 1) * p;
    }

    /// <summary>
    /// Computes the log probability mass (lPMF) at <paramref name="k"/>.
    /// </summary>
    /// <param name="p">The probability of success, 0  ≤  <c>p</c> ≤ 1.</param>
    /// <param name="k">The location at which to compute the log probability mass function.</param>
    public static double LogProbabilityMass(double p, int k)
    {
        if (!IsValidProbability(p))
        {
            throw new ArgumentException("p in [0,1]");
        }

        if (k <= 0)
        {
            return double.NegativeInfinity;
        }

        return (k - 1) * Math.Log(1.0 - p) + Math.Log(p);
    }

    /// <summary>
    /// Computes the cumulative distribution (CDF) at <paramref name="x"/>.
    /// </summary>
    /// <param name="p">The probability of success, 0  ≤  <c>p</c> ≤ 1.</param>
    /// <param name="x">The location at which to compute the cumulative distribution function.</param>
    public static double CumulativeDistribution(double p, double x)
    {
        if (!IsValidProbability(p))
        {
            throw new ArgumentException("p in [0,1]");
        }

        return 1.0 - Math.Pow(1.0 - p, x);
    }

    #endregion Distribution Methods

    #region Static Sample methods

    /// <summary>
    /// Samples by inversion: returns the smallest k for which (1 − p)^k falls to or below a uniform
    /// draw. Callers must already have validated p.
    /// </summary>
    internal static int SampleUnchecked(System.Random rnd, double p)
    {
        // A base of 1 − p = 0 has no logarithm, so certain success is returned directly.
        if (p == 1.0)
        {
            return 1;
        }

        // NextDouble lies in [0, 1), so 1 − NextDouble lies in (0, 1] and ln(0) is never taken.
        // For p = 0.5 and a draw of 0.8: log base 0.5 of 0.2 ≈ 2.32, rounded up to 3.
        return (int)Math.Ceiling(Math.Log(1.0 - rnd.NextDouble(), 1.0 - p));
    }

    /// <summary>
    /// Fills an array with samples generated from the distribution.
    /// </summary>
    static void SamplesUnchecked(System.Random rnd, int[] values, double p)
    {
        if (p == 1.0)
        {
            // Every trial succeeds at p = 1, so the array is filled with 1 without drawing any
            // uniforms.
            TaskRunner.ForRange(0, values.Length, 4096, (a, b) =>
            {
                for (int i = a; i < b; i++)
                {
                    values[i] = 1;
                }
            });

            return;
        }

        // All uniforms are drawn here, on the calling thread, before the range loop. The loop body
        // then reads only this array and never touches rnd.
        var uniform = SampleUtilities.NextDoubles(rnd, values.Length);
        // Hoisted logarithm base for the same inversion that SampleUnchecked uses.
        var failure = 1.0 - p;
        TaskRunner.ForRange(0, values.Length, 4096, (a, b) =>
        {
            for (int i = a; i < b; i++)
            {
                values[i] = (int)Math.Ceiling(Math.Log(1.0 - uniform[i], failure));
            }
        });
    }

    /// <summary>
    /// Generates a sample from the geometric distribution.
    /// </summary>
    /// <param name="rnd">The random number generator to use.</param>
    /// <param name="p">The probability of success, 0  ≤  <c>p</c> ≤ 1.</param>
    /// <returns>a random sample from the geometric distribution.</returns>
    public static int Sample(System.Random rnd, double p)
    {
        if (!IsValidProbability(p))
        {
            throw new ArgumentException("p in [0,1]");
        }

        return SampleUnchecked(rnd, p);
    }

    /// <summary>
    /// Generates a sequence of samples from the geometric distribution.
    /// </summary>
    /// <param name="rnd">The random number generator to use.</param>
    /// <param name="p">The probability of success, 0  ≤  <c>p</c> ≤ 1.</param>
    /// <returns>a sequence of samples from the geometric distribution.</returns>
    public static IEnumerable<int> SampleMany(System.Random rnd, double p)
    {
        if (!IsValidProbability(p))
        {
            throw new ArgumentException("p in [0,1]");
        }

        return SamplesUnchecked(rnd, p);
    }

    /// <summary>
    /// Fills an array with samples generated from the geometric distribution.
    /// </summary>
    /// <param name="rnd">The random number generator to use.</param>
    /// <param name="values">The array to fill with the samples.</param>
    /// <param name="p">The probability of success, 0  ≤  <c>p</c> ≤ 1.</param>
    public static void FillSamples(System.Random rnd, int[] values, double p)
    {
        if (!IsValidProbability(p))
        {
            throw new ArgumentException("p in [0,1]");
        }

        SamplesUnchecked(rnd, values, p);
    }

    /// <summary>
    /// Generates a sample from the geometric distribution using the default random number generator.
    /// </summary>
    /// <param name="p">The probability of success, 0  ≤  <c>p</c> ≤ 1.</param>
    /// <returns>a random sample from the geometric distribution.</returns>
    public static int Sample(double p)
    {
        if (!IsValidProbability(p))
        {
            throw new ArgumentException("p in [0,1]");
        }

        return SampleUnchecked(SystemRandomSource.Default, p);
    }

    /// <summary>
    /// Generates a sequence of samples from the geometric distribution using the default random number generator.
    /// </summary>
    /// <param name="p">The probability of success, 0  ≤  <c>p</c> ≤ 1.</param>
    /// <returns>a sequence of samples from the geometric distribution.</returns>
    public static IEnumerable<int> SampleMany(double p)
    {
        if (!IsValidProbability(p))
        {
            throw new ArgumentException("p in [0,1]");
        }

        return SamplesUnchecked(SystemRandomSource.Default, p);
    }

    /// <summary>
    /// Fills an array with samples generated from the geometric distribution using the default random number generator.
    /// </summary>
    /// <param name="values">The array to fill with the samples.</param>
    /// <param name="p">The probability of success, 0  ≤  <c>p</c> ≤ 1.</param>
    public static void FillSamples(int[] values, double p)
    {
        if (!IsValidProbability(p))
        {
            throw new ArgumentException("p in [0,1]");
        }

        SamplesUnchecked(SystemRandomSource.Default, values, p);
    }

    #endregion Static Sample methods

    #region Sampling methods

    /// <summary>
    /// Generates a sample from the geometric distribution.
    /// </summary>
    /// <returns>a random sample from the geometric distribution.</returns>
    public int Count()
    {
        // No check here, because _p was validated in the constructor and is readonly.
        return SampleUnchecked(_random, _p);
    }

    /// <summary>
    /// Generates a sequence of samples from the geometric distribution.
    /// </summary>
    /// <returns>a sequence of samples from the geometric distribution.</returns>
    public IEnumerable<int> Values()
    {
        return SamplesUnchecked(_random, _p);
    }

    /// <summary>
    /// Fills an array with samples generated from the distribution.
    /// </summary>
    public void Fill(int[] values)
    {
        SamplesUnchecked(_random, values, _p);
    }

    #endregion Sampling methods
}
