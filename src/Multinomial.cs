using System;
using System.Collections.Generic;
using System.Linq;

using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.Random;
using MathNet.Numerics.Statistics;

/// <summary>
/// Multinomial distribution over a fixed set of categories.
/// </summary>
internal sealed class Multinomial : IRandomSource
{
    private Random _random;
    private readonly double[] _categoricalProbabilities;
    private readonly int _numberOfTrials;

    /// <summary>
    /// Creates a distribution with the default random source.
    /// </summary>
    /// <param name="p">The probabilities.</param>
    /// <param name="numberOfTrials">The number of trials.</param>
    /// <exception cref="ArgumentException">If an element of <paramref name="p"/> is negative or NaN, all are zero, or the number of trials is negative.</exception>
    public Multinomial(double[] p, int numberOfTrials)
    {
        // Validation runs only when ParallelOptions.CheckParameters() is true; otherwise any
        // weights are stored as given.
        if (ParallelOptions.CheckParameters() && !IsValid(p, numberOfTrials))
        {
            throw new ArgumentException("Distribution is invalid, check the parameters");
        }

        // The weights need not sum to one; IsValid only asks that they be non-negative and not all
        // zero.
        _random = SystemRandomSource.Default;

        // The weights are copied, so later changes to the caller's array do not reach this
        // distribution.
        _categoricalProbabilities = (double[])p.Clone();
        _numberOfTrials = numberOfTrials;
    }

    /// <summary>
    /// Creates a distribution with a custom random instance.
    /// </summary>
    /// <param name="p">The probabilities.</param>
    /// <param name="numberOfTrials">The number of trials.</param>
    /// <param name="rnd">The random source; the default one is used when null.</param>
    public Multinomial(double[] p, int numberOfTrials, Random rnd)
    {
        if (ParallelOptions.CheckParameters() && !IsValid(p, numberOfTrials))
        {
            throw new ArgumentException("Distribution is invalid, check the parameters");
        }

        _random = rnd ?? SystemRandomSource.Default;

        _categoricalProbabilities = (double[])p.Clone();
        _numberOfTrials = numberOfTrials;
    }

    /// <summary>
    /// Creates a distribution whose category weights are the bucket counts of a histogram.
    /// </summary>
    /// <param name="h">The histogram.</param>
    /// <param name="numberOfTrials">The number of trials.</param>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentException"></exception>
    public Multinomial(Histogram h, int numberOfTrials)
    {
        if (h == null)
        {
            throw new ArgumentNullException("h");
        }

        // Bucket counts are used directly as weights, without dividing by the total. A histogram
        // with no buckets, or only empty ones, sums to zero and fails IsValid.
        var p = new double[h.BucketCount];
        for (int i = 0; i < h.BucketCount; i++)
        {
            p[i] = h[i].Count;
        }

        if (ParallelOptions.CheckParameters() && !IsValid(p, numberOfTrials))
        {
            throw new ArgumentException("Distribution is invalid, check the parameters");
        }

        _categoricalProbabilities = (double[])p.Clone();
        _numberOfTrials = numberOfTrials;
        // The random source is set last, through SetRandom, after the weights are in place.
        SetRandom(SystemRandomSource.Default);
    }

    public override string ToString()
    {
        return String.Format("DiscreteDistribution(Dimension = {0}) - Trials = {1}", _categoricalProbabilities.Length, _numberOfTrials);
    }

    /// <summary>
    /// Validates the state of the distribution.
    /// </summary>
    public static bool IsValid(IEnumerable<double> p, int numberOfTrials)
    {
        // generalisation of the
        // binomial distribution has p>=0
        // need at least one positive value
        double sum = 0;
        foreach (var t in p)
        {
            if (t < 0 || double.IsNaN(t))
            {
                return false; // negative and nan p values aren't allowed
            }

            sum += t;
        }

        // Only the total of all weights must be positive; single zero weights are allowed.
        if (sum == 0)
        {
            return false; // p all are zero
        }

        return numberOfTrials >= 0;
    }

    /// <summary>
    /// Gets the probabilities of the distribution.
    /// </summary>
    public double[] GetProbabilities()
    {
        return (double[])_categoricalProbabilities.Clone();
    }

    /// <summary>
    /// The number of trials
    /// </summary>
    public int GetTrials()
    {
        return _numberOfTrials;
    }

    /// <summary>
    /// Gets the random number generator used for sampling.
    /// </summary>
    public Random GetRandom()
    {
        return _random;
    }

    /// <summary>
    /// Sets the random number generator used for sampling; the default one is used when null.
    /// </summary>
    public void SetRandom(Random value)
    {
        _random = value ?? SystemRandomSource.Default;
    }

    public Vector<double> Mean()
    {
        // This starts from the copy made by GetProbabilities, so scaling it leaves the stored
        // weights untouched.
        var mean = (DenseVector)GetProbabilities();

        // Example: p = {0.2, 0.8} with 10 trials gives {2, 8}.
        return _numberOfTrials * mean;
    }

    public Vector<double> Variance()
    {
        var covariance = (DenseVector)GetProbabilities();
        for (int i = 0; i < covariance.Count; i++)
        {
            // n·p·(1−p) per category. Example: p = 0.2 with 10 trials gives 10 · 0.2 · 0.8 = 1.6.
            covariance[i] *= _numberOfTrials * (1.0 - covariance[i]);
        }

        return covariance;
    }

    public Vector<double> Skewness()
    {
        var covariance = (DenseVector)GetProbabilities();
        for (int i = 0; i < covariance.Count; i++)
        {
            // Example: p = 0.2 with 10 trials gives 0.6 / √1.6 ≈ 0.474. If p is 0 or 1, or there
            // are 0 trials, the divisor is zero and the result is infinite or NaN; no exception is
            // thrown.
            covariance[i] = (1.0 - 2.0 * covariance[i]) / Math.Sqrt(_numberOfTrials * (1.0 - covariance[i]) * covariance[i]);
        }

        return covariance;
    }

    public double Probability(int[] vector)
    {
        if (vector == null)
        {
            throw new ArgumentNullException("vector");
        }

        if (vector.Length != _categoricalProbabilities.Length)
        {
            throw new ArgumentException("Probabilities is not the same length as the parameter.", "vector");
        }

        // Counts that do not add up to the number of trials cannot occur. They return early,
        // before the coefficient is computed.
        if (vector.Sum() != _numberOfTrials)
        {
            return 0.0; // zero probability mass
        }

        var numberOfArrangements = MathUtil2.MultinomialCoefficient(_numberOfTrials, vector);
        var probability = 1.0;
        for (int i = 0; i < vector.Length; i++)
        {
            // Math.Pow(0, 0) is 1, so a zero-weight category with a zero count leaves the product
            // unchanged. Example: p = {0.5, 0.5} and counts {1, 1} give a product of 0.25.
            probability *= Math.Pow(_categoricalProbabilities[i], vector[i]);
        }

        return numberOfArrangements * probability;
    }

    public double LogProbability(int[] vector)
    {
        if (vector == null)
        {
            throw new ArgumentNullException("vector");
        }

        if (vector.Length != _categoricalProbabilities.Length)
        {
            throw new ArgumentException("Probabilities is not the same length as the parameter.", "vector");
        }

        if (vector.Sum() != _numberOfTrials)
        {
            // Negative infinity is the log of the zero returned by Probability for the same input.
            return double.NegativeInfinity; // zero probability mass
        }

        var numberOfArrangements = Math.Log(MathUtil2.MultinomialCoefficient(_numberOfTrials, vector));
        var probability = vector.Select((t, i) => t * Math.Log(_categoricalProbabilities[i])).Sum();

        return numberOfArrangements + probability;
    }

    public int[] Sample()
    {
        return Sample(_random, _categoricalProbabilities, _numberOfTrials);
    }

    public IEnumerable<int[]> EnumerateSamples()
    {
        // This never ends; callers must limit it, for example with Take.
        while (true)
        {
            yield return Sample();
        }
    }

    /// <summary>
    /// Draws random sample from the discrete Multinomial distribution.
    /// </summary>
    /// <param name="rnd">The random number generator to use.</param>
    /// <param name="p">Probabilities of the distribution.</param>
    /// <param name="numberOfTrials">Number of trials to perform. Must be positive.</param>
    /// <exception cref="ArgumentException"/>
    public static int[] Sample(Random rnd, double[] p, int numberOfTrials)
    {
        // This is checked again on every call, including each call from the instance Sample.
        if (ParallelOptions.CheckParameters() && !IsValid(p, numberOfTrials))
        {
            throw new ArgumentException("Distribution is invalid, check the parameters");
        }

        var cumulativeP = CategoricalSampler.CumulativeSum(p);
        var output = new int[p.Length];
        // slow implementation, but works...
        for (int i = 0; i < numberOfTrials; i++)
        {
            output[CategoricalSampler.SampleIndex(rnd, cumulativeP)] += 1;
        }

        return output;
    }

    /// <summary>
    /// Draws random samples from the discrete Multinomial distribution.
    /// </summary>
    /// <param name="rnd">The random number generator to use.</param>
    /// <param name="p">Probabilities of the distribution.</param>
    /// <param name="numberOfTrials">Number of trials to perform. Must be positive.</param>
    /// <exception cref="ArgumentException"/>
    public static IEnumerable<int[]> EnumerateSamples(Random rnd, double[] p, int numberOfTrials)
    {
        // The method is an iterator, so this check and any exception wait until the first
        // MoveNext, not the call.
        if (ParallelOptions.CheckParameters() && !IsValid(p, numberOfTrials))
        {
            throw new ArgumentException("Distribution is invalid, check the parameters");
        }

        // The cumulative sums are built once and reused for every sample.
        var cumulativeP = CategoricalSampler.CumulativeSum(p);
        while (true)
        {
            // A new array for each sample lets callers keep earlier results.
            var output = new int[p.Length];
            for (int i = 0; i < numberOfTrials; i++)
            {
                output[CategoricalSampler.SampleIndex(rnd, cumulativeP)] += 1;
            }

            yield return output;
        }
    }
} // class
