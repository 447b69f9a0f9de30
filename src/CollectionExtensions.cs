/*
 * Generic helpers for dictionaries and sequences: a typed get-or-create on a concurrent
 * dictionary, a merge that does not overwrite, dictionary and read-only conversions, and null
 * filtering.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

static class CollectionExtensions
{
    public static TValue GetOrCreate<TValue>(this ConcurrentDictionary<string, object> dictionary, string key) where TValue : class, new()
    {
        // Under contention GetOrAdd may run the factory more than once, but only one value is
        // stored. If the key already holds a value of another type, a formatted exception is
        // thrown.
        object value = dictionary.GetOrAdd(key, name => new TValue());
        if (value is TValue result)
        {
            return result;
        }

        throw new Exception(string.Format(StringResolver.GetString(-1079665783), typeof(TValue), key, value.GetType(), key));
    }

    public static void MergeInto<TKey, TValue>(this IDictionary<TKey, TValue> source, IDictionary<TKey, TValue> target)
    {
        foreach (KeyValuePair<TKey, TValue> pair in source)
        {
            KeyValueHelper.zfu(pair, out TKey key, out TValue value);
            // Keys already in target keep their value: merging {a:1,b:2} into {a:9} gives
            // {a:9,b:2}.
            if (!target.ContainsKey(key))
            {
                target[key] = value;
            }
        }
    }

    /// <summary>
    /// Enumerable.ToDictionary throws ArgumentException on a duplicate key.
    /// </summary>
    public static Dictionary<TKey, TValue> ToDictionaryPairs<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> source) => Enumerable.ToDictionary(source, pair => pair.Key, pair => pair.Value);

    public static IEnumerable<KeyValuePair<TKey, TValue>> AsKeyValueIterable<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> source)
    {
        foreach (KeyValuePair<TKey, TValue> pair in source)
        {
            // Pairs whose value is null are skipped. Their keys are not yielded.
            if (pair.Value == null)
            {
                continue;
            }

            yield return pair;
        }
    }

    /// <summary>
    /// A List&lt;T&gt; is returned as is, with no wrapper. Other lists get a ReadOnlyCollection
    /// that reflects later changes to the list.
    /// </summary>
    public static IReadOnlyList<T> AsReadOnly<T>(this IList<T> list) => list as IReadOnlyList<T> ?? new ReadOnlyCollection<T>(list);

    public static IReadOnlyDictionary<TKey, TValue> AsReadOnly<TKey, TValue>(this IDictionary<TKey, TValue> dictionary) => new ReadOnlyDictionary<TKey, TValue>(dictionary);

    public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> source) => Enumerable.Select(Enumerable.Where(source, item => item != null), item => item);

    public static bool TryGet<T>(this IDictionary<string, object> dictionary, string key, [ParameterFlagAttribute5(true)] out T value)
    {
        // Returns false when the key is missing or when the stored value is not a T. A stored null
        // also fails the pattern test.
        if (dictionary.TryGetValue(key, out object raw) && raw is T typed)
        {
            value = typed;
            return true;
        }

        value = default;
        return false;
    }
}
