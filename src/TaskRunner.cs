using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using MathNet.Numerics;

/// <summary>
/// Provides task scheduling.
/// </summary>
internal static class TaskRunner
{
    /// <summary>
    /// Returns parallel options.
    /// </summary>
    /// <returns>Returns parallel options from running environment.</returns>
    private static System.Threading.Tasks.ParallelOptions CreateParallelOptions()
    {
        return new System.Threading.Tasks.ParallelOptions()
        {
            MaxDegreeOfParallelism = Control.MaxDegreeOfParallelism,
            TaskScheduler = Control.TaskScheduler
        };
    }

    /// <summary>
    /// Runs actions over the specified array segment in parallel, with recommended
    /// partition size.
    /// </summary>
    /// <param name="fromInclusive">Range start (inclusive).</param>
    /// <param name="toExclusive">Range end (exclusive).</param>
    /// <param name="action">Action that will be executed for segments. Starting and ending indexes are
    /// provided as arguments.</param>
    public static void ForRange(int fromInclusive, int toExclusive, Action<int, int> action)
    {
        // The range is split evenly across threads, with at least one item per partition. For
        // example, 1000 items on 8 threads gives 125, and 5 items on 8 threads gives 1.
        ForRange(fromInclusive, toExclusive,
            Math.Max(1, (toExclusive - fromInclusive) / Control.MaxDegreeOfParallelism), action);
    }

    /// <summary>
    /// Runs actions over the specified array segment in parallel.
    /// </summary>
    /// <param name="fromInclusive">Range start (inclusive).</param>
    /// <param name="toExclusive">Range end (exclusive).</param>
    /// <param name="partitionSize">Partition size.</param>
    /// <param name="action">Action that will be executed for array segments. Starting and ending indexes are
    /// provided as arguments.</param>
    public static void ForRange(int fromInclusive, int toExclusive, int partitionSize, Action<int, int> action)
    {
        // argument check
        if (action == null)
            throw new ArgumentNullException(nameof(action));

        // Negative starts are rejected even though an empty range would otherwise return early.
        if (fromInclusive < 0)
            throw new ArgumentOutOfRangeException(nameof(fromInclusive));

        if (fromInclusive > toExclusive)
            throw new ArgumentOutOfRangeException(nameof(toExclusive));

        if (partitionSize < 1)
            throw new ArgumentOutOfRangeException(nameof(partitionSize));

        // short circuit
        var total = toExclusive - fromInclusive;

        // An empty range returns without calling the action.
        if (total <= 0)
            return;

        // Runs inline on the caller thread when fewer than two partitions fit. For example, 10
        // items with a size of 6 gives 12 > 10, so it runs inline.
        if (Control.MaxDegreeOfParallelism < 2 || partitionSize * 2 > total)
        {
            action(fromInclusive, toExclusive);
            return;
        }

        // Each segment is [start, end) with at most partitionSize items, and the last one may be
        // shorter. Segments can run concurrently, so the action must tolerate parallel calls on
        // disjoint ranges.
        Parallel.ForEach(Partitioner.Create(fromInclusive, toExclusive, partitionSize), CreateParallelOptions(),
            segment =>
            {
                action(segment.Item1, segment.Item2);
            });
    }

    /// <summary>
    /// Runs multiple actions in parallel.
    /// </summary>
    /// <param name="actions">List of actions.</param>
    public static void InvokeAll(params Action[] actions)
    {
        if (actions.Length == 0)
            return;

        if (actions.Length == 1)
        {
            actions[0]();
            return;
        }

        // In this sequential path actions run in order and the first exception propagates
        // directly; Parallel.Invoke instead wraps failures in an AggregateException.
        if (Control.MaxDegreeOfParallelism < 2)
        {
            for (var i = 0; i < actions.Length; i++)
                actions[i]();
            return;
        }

        Parallel.Invoke(CreateParallelOptions(), actions);
    }

    /// <summary>
    /// Maps a range of indexes and reduces it to a single output value in parallel using default
    /// partition size.
    /// </summary>
    /// <typeparam name="T">Type of the values to map and reduce.</typeparam>
    /// <param name="fromInclusive">From index.</param>
    /// <param name="toExclusive">To index.</param>
    /// <param name="mapFunc">Map function.</param>
    /// <param name="reduceFunc">Reduce function.</param>
    /// <returns>Returns result of reduce function.</returns>
    public static T MapRange<T>(int fromInclusive, int toExclusive, Func<int, T> mapFunc, Func<T[], T> reduceFunc)
    {
        // argument check
        if (mapFunc == null)
            throw new ArgumentNullException(nameof(mapFunc));

        if (reduceFunc == null)
            throw new ArgumentNullException(nameof(reduceFunc));

        // short circuit
        if (fromInclusive >= toExclusive)
            return reduceFunc(Array.Empty<T>());

        // if the total number of items is small, or if we do not have enough threads to run in parallel, then
        // run everything sequentially
        if (fromInclusive == toExclusive - 1)
            return reduceFunc(new[] { mapFunc(fromInclusive) });

        if (Control.MaxDegreeOfParallelism < 2)
        {
            var items = new T[toExclusive - fromInclusive];
            for (var i = 0; i < items.Length; i++)
                items[i] = mapFunc(i + fromInclusive);
            return reduceFunc(items);
        }

        // otherwise run in parallel
        var combinedResult = new List<T>();
        var monitor = new object();

        // reduceFunc is applied per chunk, then per thread, then once over those results, and it
        // is also called on an empty array. It must therefore be associative and
        // order-insensitive, because partial results arrive in completion order. For example, a
        // sum over 1..4 in chunks [1,2] and [3,4] gives 3 and 7, then 10.
        Parallel.ForEach(Partitioner.Create(fromInclusive, toExclusive), CreateParallelOptions(), () => new List<T>(),
            (range, loopstate, state) =>
            {
                var items = new T[range.Item2 - range.Item1];

                for (var i = 0; i < items.Length; i++)
                    items[i] = mapFunc(i + range.Item1);

                state.Add(reduceFunc(items));
                return state;
            },
            state =>
            {
                // The final per-thread callbacks can run concurrently, so adding to the shared
                // list needs the lock.
                lock (monitor)
                    combinedResult.Add(reduceFunc(state.ToArray()));
            });

        // reduce
        return reduceFunc(combinedResult.ToArray());
    }

    /// <summary>
    /// Maps array and reduces it to a single output value in parallel using default partition size.
    /// </summary>
    /// <typeparam name="TIn">Type of the array to map.</typeparam>
    /// <typeparam name="TOut">Type of the output.</typeparam>
    /// <param name="array">Input array.</param>
    /// <param name="mapFunc">Map function. First parameter is array index, second is array element.</param>
    /// <param name="reduceFunc">Reduce function.</param>
    /// <returns>Returns result of reduce function.</returns>
    public static TOut MapReduce<TIn, TOut>(TIn[] array, Func<int, TIn, TOut> mapFunc, Func<TOut[], TOut> reduceFunc)
    {
        // argument check
        if (mapFunc == null)
            throw new ArgumentNullException(nameof(mapFunc));

        if (reduceFunc == null)
            throw new ArgumentNullException(nameof(reduceFunc));

        // short circuit
        if (array == null || array.Length == 0)
            return reduceFunc(Array.Empty<TOut>());

        // A null array is treated like an empty one, so reduceFunc gets an empty array.
        if (array.Length == 1)
            return reduceFunc(new[] { mapFunc(0, array[0]) });

        // if we do not have enough threads to run in parallel, then run everything sequentially
        if (Control.MaxDegreeOfParallelism < 2)
        {
            var items = new TOut[array.Length];
            for (var i = 0; i < items.Length; i++)
                items[i] = mapFunc(i, array[i]);
            return reduceFunc(items);
        }

        // otherwise run in parallel
        var combinedResult = new List<TOut>();
        var monitor = new object();

        // As in MapRange, reduceFunc is nested over chunks and threads, so it must be associative
        // and order-insensitive.
        Parallel.ForEach(Partitioner.Create(0, array.Length), CreateParallelOptions(),
            () => new List<TOut>(),
            (range, loopstate, state) =>
            {
                var items = new TOut[range.Item2 - range.Item1];

                for (var i = 0; i < items.Length; i++)
                    items[i] = mapFunc(i + range.Item1, array[i + range.Item1]);

                state.Add(reduceFunc(items));
                return state;
            },
            state =>
            {
                lock (monitor)
                    combinedResult.Add(reduceFunc(state.ToArray()));
            });

        // reduce
        return reduceFunc(combinedResult.ToArray());
    }
}
