/*
 * Wraps a sequence of nodes in a value type that stays usable when default-constructed, because a
 * null source enumerates as empty and its key lookup returns an empty sequence. Equality and
 * hashing both defer to the wrapped sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal readonly struct OptionalSequence<T> : IEnumerable<T>, IEnumerable where T : Node
{
    private static readonly OptionalSequence<T> empty = new OptionalSequence<T>(Enumerable.Empty<T>());

    private readonly IEnumerable<T> source;

    public OptionalSequence(IEnumerable<T> items)
    {
        crl.uiz(items, StringTable.rzh(-2042540242));
        source = items;
    }

    public IEnumerator<T> GetEnumerator()
    {
        // A default instance has a null source, so it falls back to the shared empty enumerator
        // instead of throwing.
        return source?.GetEnumerator() ?? (IEnumerator<T>)empty.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public boj<Node> this[object key] => source == null
        ? (boj<Node>)OptionalSequence<Node>.empty
        : (boj<Node>)new OptionalSequence<Node>(aha.jfz<T, Node>(source, key));

    public bool Equals(OptionalSequence<T> other)
    {
        // Two default instances compare equal because object.Equals(null, null) is true, and
        // GetHashCode returns 0 for both to match.
        return object.Equals(source, other.source);
    }

    public override bool Equals(object obj)
    {
        return obj is OptionalSequence<T> other && Equals(other);
    }

    public override int GetHashCode()
    {
        return source?.GetHashCode() ?? 0;
    }
}
