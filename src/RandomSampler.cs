/*
 * Abstract base for samplers that produce T0 values one at a time from a replaceable Random;
 * NextArray is built on repeated Next calls. Subclasses keep the successes and trials counters
 * that Ratio divides.
 */
using System;
using MathNet.Numerics.Random;

internal abstract class RandomSampler<T0>
{
    Random _random;
    protected int successes;
    protected int trials;

    public abstract T0 Next();

    protected RandomSampler()
    {
        successes = 0;
        trials = 0;
        SetRandom(SystemRandomSource.Default);
    }

    public Random GetRandom()
    {
        return _random;
    }

    public void SetRandom(Random random)
    {
        _random = random ?? SystemRandomSource.Default;
    }

    public virtual T0[] NextArray(int count)
    {
        // A count of zero returns an empty array, and a negative count makes the array allocation
        // throw.
        var result = new T0[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = Next();
        }
        return result;
    }

    public double Ratio()
    {
        // With zero trials the double division yields NaN or infinity rather than throwing.
        return (double)successes / trials;
    }
}
