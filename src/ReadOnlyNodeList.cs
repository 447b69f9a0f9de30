/*
 * Wraps any sequence of T as a read-only, enumerable value type. Equality follows the wrapped
 * sequence object, not its elements. A default instance has no sequence and enumerates as empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal readonly struct ReadOnlyNodeList<T> : NodeList<T>, IEnumerable<T>, IEnumerable, IEquatable<ReadOnlyNodeList<T>> where T : Item2
{
    private readonly IEnumerable<T> items;

    public ReadOnlyNodeList(IEnumerable<T> items)
    {
        Guard2.kia(items, StringResolver.GetString(-1079704319));
        this.items = items;
    }

    /// <summary>
    /// Empty holds Enumerable.Empty&lt;T&gt;(), so it and a default instance both enumerate
    /// nothing. They are still not equal, because one wraps a sequence and the other wraps null.
    /// </summary>
    public static readonly ReadOnlyNodeList<T> Empty = new ReadOnlyNodeList<T>(Enumerable.Empty<T>());

    public IEnumerator<T> GetEnumerator()
    {
        // A default instance skips the constructor and has null items, so enumeration falls back
        // to Empty.
        IEnumerable<T> source = items ?? (IEnumerable<T>)Empty;
        return source.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public bool Equals(ReadOnlyNodeList<T> other)
    {
        // object.Equals compares the wrapped sequences, by reference unless their type overrides
        // Equals. Two wrappers of separate collections with the same elements are therefore
        // unequal, while two default instances are equal.
        return object.Equals(items, other.items);
    }

    public override bool Equals(object obj)
    {
        if (obj is ReadOnlyNodeList<T> other)
        {
            return Equals(other);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Returns 0 for null so that default instances, which are equal to each other, also hash
        // alike.
        if (items == null)
        {
            return 0;
        }
        return items.GetHashCode();
    }
}
