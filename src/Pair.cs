/*
 * Immutable two-value struct with component-wise equality. Null components are allowed: they hash
 * as 0 and compare equal to each other.
 */
using System;

internal readonly struct Pair<TFirst, TSecond> : IEquatable<Pair<TFirst, TSecond>>
{
    public readonly TFirst First;
    public readonly TSecond Second;

    public Pair(TFirst first, TSecond second)
    {
        First = first;
        Second = second;
    }

    public override int GetHashCode()
    {
        int firstHash = First != null ? First.GetHashCode() : 0;
        int secondHash = Second != null ? Second.GetHashCode() : 0;
        // XOR is symmetric, so swapped components give the same hash, while Equals still tells
        // them apart.
        return firstHash ^ secondHash;
    }

    public override bool Equals(object obj)
    {
        if (obj is Pair<TFirst, TSecond>)
        {
            return Equals((Pair<TFirst, TSecond>)obj);
        }
        return false;
    }

    public bool Equals(Pair<TFirst, TSecond> other)
    {
        // object.Equals treats two nulls as equal and avoids calling a method on a null component.
        return object.Equals(First, other.First) && object.Equals(Second, other.Second);
    }
}
