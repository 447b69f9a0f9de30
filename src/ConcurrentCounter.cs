/*
 * Counts occurrences per key from many threads at once, keeping each key's total in a mutable
 * holder inside a concurrent dictionary and updating it atomically. Reads such as the indexer,
 * enumeration and Values look at current totals without changing them. Take and TakeSnapshot hand
 * back totals and zero them, but keys are never removed once added.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

internal sealed class ConcurrentCounter<T> : IReadOnlyDictionary<T, int>
{
    private readonly ConcurrentDictionary<T, Counter> counters = new ConcurrentDictionary<T, Counter>();

    public void Add(T key, int amount)
    {
        // GetOrAdd returns whichever Counter ended up stored, so concurrent first calls for one
        // key share a single Counter and no amount is lost.
        counters.GetOrAdd(key, new Counter()).Add(amount);
    }

    public void Increment(T key)
    {
        counters.GetOrAdd(key, new Counter()).Increment();
    }

    // Returns the current count for the key and resets it to zero.
    public int Take(T key)
    {
        Counter counter;
        if (counters.TryGetValue(key, out counter))
        {
            return counter.TakeAndReset();
        }
        return 0;
    }

    // Returns all counts and resets each of them to zero.
    public IReadOnlyDictionary<T, int> TakeSnapshot()
    {
        // Each counter is swapped to zero in turn as the dictionary is built, so an add landing
        // after its swap is kept for the next take.
        return new ReadOnlyDictionary<T, int>(counters.ToDictionary(pair => pair.Key, pair => pair.Value.TakeAndReset()));
    }

    public IEnumerator<KeyValuePair<T, int>> GetEnumerator()
    {
        return counters.Select(pair => new KeyValuePair<T, int>(pair.Key, pair.Value.Peek())).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public int Count
    {
        get { return counters.Count; }
    }

    public bool ContainsKey(T key)
    {
        return counters.ContainsKey(key);
    }

    public bool TryGetValue(T key, out int value)
    {
        value = this[key];
        return true;
    }

    public int this[T key]
    {
        get
        {
            Counter counter;
            // A key never added reads as zero.
            if (counters.TryGetValue(key, out counter))
            {
                return counter.Peek();
            }
            return 0;
        }
    }

    public IEnumerable<T> Keys
    {
        get { return counters.Keys; }
    }

    public IEnumerable<int> Values
    {
        get { return counters.Values.Select(counter => counter.Peek()); }
    }

    private sealed class Counter
    {
        private int count;

        public int Peek()
        {
            return count;
        }

        public void Add(int amount)
        {
            Interlocked.Add(ref count, amount);
        }

        public void Increment()
        {
            Interlocked.Increment(ref count);
        }

        public int TakeAndReset()
        {
            // Exchange returns the old total and stores zero in one atomic step, e.g. 5 comes back
            // and 0 remains.
            return Interlocked.Exchange(ref count, 0);
        }
    }
}
