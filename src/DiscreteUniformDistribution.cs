/*
 * Models the discrete uniform distribution over the inclusive integer range from lowerBound to
 * upperBound, with summary statistics, probability functions and random draws. Instances check the
 * range once in the constructor and keep it in readonly fields, so instance members call the
 * static helpers without rechecking. The public static entry points validate their own bounds. All
 * draws go through DrawSample or DrawSamples, which pass upperBound + 1 onward. A null random
 * source always falls back to SystemRandomSource.aluz().
 */
using System;
using System.Collections.Generic;
using MathNet.Numerics.Random;

internal sealed class DiscreteUniformDistribution : ISampleBuffer, IMetricSource, IRandomSource
{
    Random _random;

    readonly int _lowerBound;

    readonly int _upperBound;

    public DiscreteUniformDistribution(int lowerBound, int upperBound)
    {
        if (!IsValidRange(lowerBound, upperBound))
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        _random = SystemRandomSource.aluz();
        _lowerBound = lowerBound;
        _upperBound = upperBound;
    }

    public DiscreteUniformDistribution(int lowerBound, int upperBound, Random randomSource)
    {
        if (!IsValidRange(lowerBound, upperBound))
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        _random = randomSource ?? SystemRandomSource.aluz();
        _lowerBound = lowerBound;
        _upperBound = upperBound;
    }

    public override string ToString()
        => string.Format(StringResolver.GetString(-1079751075), _lowerBound, _upperBound);

    /// <summary>
    /// Equal bounds are allowed and give a single-value distribution: probability 1, log
    /// probability 0, spread 0.
    /// </summary>
    public static bool IsValidRange(int lower, int upper)
        => lower <= upper;

    public int GetLowerBound() => _lowerBound;

    public int GetUpperBound() => _upperBound;

    public Random GetRandom() => _random;

    public void SetRandom(Random random)
    {
        _random = random ?? SystemRandomSource.aluz();
    }

    /// <summary>
    /// Returns the midpoint; for 1..6 it is 3.5.
    /// </summary>
    public double Minimum() => (_lowerBound + _upperBound)/2.0;

    /// <summary>
    /// With n = upper - lower + 1, this is sqrt((n² - 1) / 12); for 1..6 that is sqrt(35/12) ≈
    /// 1.708.
    /// </summary>
    public double Average() => Math.Sqrt(((_upperBound - _lowerBound + 1.0)*(_upperBound - _lowerBound + 1.0) - 1.0)/12.0);

    /// <summary>
    /// Same quantity as the line above without the square root; for 1..6 it is 35/12 ≈ 2.917.
    /// </summary>
    public double Maximum() => ((_upperBound - _lowerBound + 1.0)*(_upperBound - _lowerBound + 1.0) - 1.0)/12.0;

    /// <summary>
    /// Natural log of the number of values; for 1..6 it is ln 6 ≈ 1.792.
    /// </summary>
    public double Spread() => Math.Log(_upperBound - _lowerBound + 1.0);

    public double Variance() => 0.0;

    public int Height() => _lowerBound;

    public int Channels() => _upperBound;

    /// <summary>
    /// Floors the midpoint, so 1..6 gives 3 while the midpoint is 3.5.
    /// </summary>
    public int Width() => (int)Math.Floor((_lowerBound + _upperBound)/2.0);

    public double Deviation() => (_lowerBound + _upperBound)/2.0;

    public double GetSample(int k)
    {
        return ProbabilityMass(_lowerBound, _upperBound, k);
    }

    public double GetAverage(int k)
    {
        return LogProbabilityMass(_lowerBound, _upperBound, k);
    }

    public double Scale(double x)
    {
        return CumulativeProbability(_lowerBound, _upperBound, x);
    }

    /// <summary>
    /// Each value in range has equal mass 1/n; for 1..6 and k = 4 the result is 1/6, and any k
    /// outside the range gives 0.
    /// </summary>
    public static double ProbabilityMass(int lowerBound, int upperBound, int k)
    {
        if (lowerBound > upperBound)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        if ((k > upperBound) || (k < lowerBound))
        {
            return 0.0;
        }

        return 1.0/(upperBound - lowerBound + 1);
    }

    /// <summary>
    /// Log form of the mass: -ln n inside the range and negative infinity outside it, so exp of the
    /// result matches ProbabilityMass.
    /// </summary>
    public static double LogProbabilityMass(int lowerBound, int upperBound, int k)
    {
        if (lowerBound > upperBound)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        if ((k > upperBound) || (k < lowerBound))
        {
            return double.NegativeInfinity;
        }

        return -Math.Log(upperBound - lowerBound + 1);
    }

    /// <summary>
    /// Counts the integers from lowerBound up to floor(x) and divides by n. For 1..6 and x = 3.7
    /// that is (3 - 1 + 1) / 6 = 0.5.
    /// </summary>
    public static double CumulativeProbability(int lowerBound, int upperBound, double x)
    {
        if (lowerBound > upperBound)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        if (x < lowerBound)
        {
            return 0.0;
        }

        // Any x at or above the upper bound takes in every value, so the result is exactly 1.
        if (x >= upperBound)
        {
            return 1.0;
        }

        return Math.Min(1.0, (Math.Floor(x) - lowerBound + 1.0)/(upperBound - lowerBound + 1));
    }

    static int DrawSample(Random rnd, int lowerBound, int upperBound)
    {
        // Random.Next excludes its upper limit, so adding one makes upperBound itself a possible
        // result.
        return rnd.Next(lowerBound, upperBound + 1);
    }

    static void DrawSamples(Random rnd, int[] values, int lowerBound, int upperBound)
    {
        // The same one-step shift of the upper bound is applied before handing off.
        SampleUtilities.ixg(rnd, values, lowerBound, upperBound + 1);
    }

    static IEnumerable<int> DrawSamples(Random rnd, int lowerBound, int upperBound)
    {
        return SampleUtilities.ixh(rnd, lowerBound, upperBound + 1);
    }

    /// <summary>
    /// No bounds check here: the constructor already rejected lower &gt; upper and the fields
    /// cannot change.
    /// </summary>
    public int Count()
    {
        return DrawSample(_random, _lowerBound, _upperBound);
    }

    public void Fill(int[] values)
    {
        DrawSamples(_random, values, _lowerBound, _upperBound);
    }

    public IEnumerable<int> Values()
    {
        return DrawSamples(_random, _lowerBound, _upperBound);
    }

    public static int NextFrom(Random rnd, int lowerBound, int upperBound)
    {
        if (lowerBound > upperBound)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        return DrawSample(rnd, lowerBound, upperBound);
    }

    public static IEnumerable<int> SampleFrom(Random rnd, int lowerBound, int upperBound)
    {
        if (lowerBound > upperBound)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        return DrawSamples(rnd, lowerBound, upperBound);
    }

    /// <summary>
    /// Despite the name, this fills the array with fresh draws through the same path as Fill.
    /// </summary>
    public static void ShuffleFrom(Random rnd, int[] values, int lowerBound, int upperBound)
    {
        if (lowerBound > upperBound)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        DrawSamples(rnd, values, lowerBound, upperBound);
    }

    /// <summary>
    /// The *Default variants draw from SystemRandomSource.aluz() instead of a caller-supplied
    /// Random.
    /// </summary>
    public static int NextDefault(int lowerBound, int upperBound)
    {
        if (lowerBound > upperBound)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        return DrawSample(SystemRandomSource.aluz(), lowerBound, upperBound);
    }

    public static IEnumerable<int> SampleDefault(int lowerBound, int upperBound)
    {
        if (lowerBound > upperBound)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        return DrawSamples(SystemRandomSource.aluz(), lowerBound, upperBound);
    }

    public static void ShuffleDefault(int[] values, int lowerBound, int upperBound)
    {
        if (lowerBound > upperBound)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752372));
        }

        DrawSamples(SystemRandomSource.aluz(), values, lowerBound, upperBound);
    }
}
