/*
 * Caches factory results per key in a concurrent dictionary. Under simultaneous first requests
 * GetOrAdd may run the factory more than once, but only one result is stored.
 */
using System;
using System.Collections.Concurrent;

internal sealed class Memoizer<TKey, TValue>
{
    private readonly ConcurrentDictionary<TKey, TValue> _cachedObjects;
    private readonly Func<TKey, TValue> _factory;

    public Memoizer(Func<TKey, TValue> factory)
    {
        Guard2.NotNull(factory, StringResolver.GetString(-1079683749));

        _factory = factory;
        _cachedObjects = new ConcurrentDictionary<TKey, TValue>();
    }

    public TValue Get(TKey key)
    {
        return _cachedObjects.GetOrAdd(key, _factory);
    }
}
