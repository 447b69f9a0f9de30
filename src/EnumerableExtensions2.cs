/*
 * Extension helpers for sequences: a null-tolerant emptiness test and a one-pass sample standard
 * deviation using Welford's running mean update.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class EnumerableExtensions2
{
    public static bool IsEmpty<T>(this IEnumerable<T> source)
    {
        // A null source counts as empty instead of throwing.
        return source == null || !source.Any();
    }

    public static double StandardDeviation<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector)
    {
        int count = 0;
        double mean = 0d;
        double sumOfSquares = 0d;
        double result = 0d;
        foreach (TSource item in source)
        {
            count++;
            double value = selector(item);
            double delta = value - mean;
            mean += delta / count;
            sumOfSquares += delta * (value - mean);
        }
        // Fewer than two items give 0, since the sample variance divides by count - 1.
        if (count > 1)
        {
            result = Math.Sqrt(sumOfSquares / (count - 1));
        }
        return result;
    }
}
