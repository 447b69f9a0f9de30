/*
 * Holds a string interning cache that turns slices of a char buffer into shared string instances,
 * plus small helpers: a one-value generic wrapper, null-checking first-element accessors, and a
 * base class for tree filters that fetches children by index and steps through a subtree in
 * pre-order. The cache is a chained hash table. In it, buckets holds an entry index plus one, with
 * 0 meaning empty, and each entry links to the next entry of its chain through Next, with -1
 * ending the chain. Intern and InsufficientCapacity share the buckets, entries, capacity and count
 * fields, and new entries are appended at index count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed partial class StringPool
{
    readonly int maxStringLength;
    int capacity;
    int[] buckets;
    Entry[] entries;
    int count;

    public StringPool(int initialCapacity = 128, int maxStringLength = 128)
    {
        this.maxStringLength = maxStringLength;
        capacity = initialCapacity;
        buckets = new int[capacity];
        entries = new Entry[capacity];
    }

    public string Intern(char[] source, int startIndex, int length)
    {
        if (length == 0)
            return string.Empty;

        if (length > maxStringLength)   // This is a very long string, most likely it will not be repeated.
            return new string(source, startIndex, length);

        uint hashCode = ComputeHash(source, startIndex, length);

        ref int bucket = ref GetBucket(hashCode);
        // Bucket values are index plus one, so an empty bucket gives -1 here; the unsigned cast
        // turns -1 into a huge value and ends the loop, which likewise stops it at the -1 link of
        // the last entry in a chain.
        int i = bucket - 1;

        // Trying to find a previously cached string with the same value.
        while ((uint)i < (uint)entries.Length)
        {
            ref Entry entry = ref entries[i];

            // The hash check rejects most mismatches cheaply; the character comparison settles
            // collisions.
            if (entry.Hash == hashCode && entry.Value.AsSpan().SequenceEqual(new ReadOnlySpan<char>(source, startIndex, length)))
                return entry.Value;

            i = entry.Next;
        }

        // Not found. Create a new string and put it in the cache.
        if (count == entries.Length)
        {
            InsufficientCapacity();
            // Growth replaces the buckets array, so the earlier ref would point into the discarded
            // array and the slot must be fetched again.
            bucket = ref GetBucket(hashCode);
        }

        ref Entry newEntry = ref entries[count];
        newEntry.Hash = hashCode;
        // The new entry goes to the head of its chain: it links to the old head first, and only
        // then is the bucket pointed at it.
        newEntry.Next = bucket - 1;
        newEntry.Value = new string(source, startIndex, length);
        bucket = count + 1;
        count++;
        return newEntry.Value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    uint ComputeHash(char[] source, int startIndex, int length)
    {
        // Example: for "ab" the hash is 17*31+97 = 624, then 624*31+98 = 19442; longer inputs wrap
        // modulo 2^32 in the default unchecked context.
        uint hashCode = 17u;
        for (int i = startIndex; i < startIndex + length; i++)
        {
            hashCode = hashCode * 31 + source[i];
        }
        return hashCode;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    void InsufficientCapacity()
    {
        // Entries keep their indices when copied, so only the chains need rebuilding: each copied
        // entry is linked again into the bucket for its stored hash in the new, larger buckets
        // array.
        capacity *= 2;
        Entry[] newEntries = new Entry[capacity];
        Array.Copy(entries, newEntries, count);
        buckets = new int[capacity];
        for (int i = 0; i < count; i++)
        {
            ref Entry entry = ref newEntries[i];

            if (entry.Next >= -1)
            {
                ref int bucket1 = ref GetBucket(entry.Hash);
                entry.Next = bucket1 - 1;
                bucket1 = i + 1;
            }
        }
        entries = newEntries;
    }

    struct Entry
    {
        public uint Hash;
        public int Next;
        public string Value;
    }
}

[Marker]
internal struct ExpressionNode2<T0>
{
    public readonly T0 Value;

    public ExpressionNode2(T0 value)
    {
        Value = value;
    }
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class CollectionHelpers
{
    /// <summary>
    /// Returns list[0], or default(T) for an empty list; a null list throws ArgumentNullException
    /// rather than returning default, as do the two array helpers below.
    /// </summary>
    internal static T FirstOrDefaultFromList<T>(List<T> list)
    {
        if (list == null)
        {
            throw new ArgumentNullException();
        }
        if (list.Count > 0)
        {
            return list[0];
        }
        return default(T);
    }

    internal static T FirstOrDefaultFromArray<T>(T[] list)
    {
        if (list == null)
        {
            throw new ArgumentNullException();
        }
        if (list.Length != 0)
        {
            return list[0];
        }
        return default(T);
    }

    internal static bool HasElements<T>(T[] array)
    {
        if (array == null)
        {
            throw new ArgumentNullException();
        }
        return array.Length != 0;
    }
}

internal abstract class FilterBase
{
    public abstract IEnumerable<Item2> Traverse(Item2 node, IEnumerable<Item2> items, ErrorPolicy policy);

    /// <summary>
    /// An index at or past Count, or a node that is neither ItemList2 nor ChunkedSequence, yields
    /// null. The exception is a non-null policy whose ShouldThrow returns true: then a
    /// FormattedException carries the index, plus the node's type name for an unsupported node.
    /// </summary>
    protected static Item2 GetChildAt(Item2 node, ErrorPolicy policy, int index)
    {
        if (node is ItemList2 list)
        {
            if (list.Count <= index)
            {
                if (policy?.ShouldThrow() == true)
                {
                    throw new FormattedException(MessageBuilder.Format(StringResolver.GetString(-1079676739), CultureInfo.InvariantCulture, index));
                }
                return null;
            }

            return list[index];
        }

        if (node is ChunkedSequence sequence)
        {
            if (sequence.Count <= index)
            {
                if (policy?.ShouldThrow() == true)
                {
                    throw new FormattedException(MessageBuilder.Format(StringResolver.GetString(-1079676817), CultureInfo.InvariantCulture, index));
                }
                return null;
            }

            return sequence[index];
        }

        if (policy?.ShouldThrow() == true)
        {
            throw new FormattedException(MessageBuilder.Format(StringResolver.GetString(-1079676901), CultureInfo.InvariantCulture, index, node.GetType().Name));
        }
        return null;
    }

    /// <summary>
    /// Gives the node after current in a pre-order walk confined to root. It descends to current's
    /// first child if there is one, and otherwise climbs from node while node is its parent's last
    /// child, then takes the next sibling. Example: root R with children A (holding A1) and B; from
    /// A1 the climb reaches A, which is not last, so B is returned; from B the climb reaches R and
    /// null is returned.
    /// </summary>
    protected static Item2 FindSuccessor(Item2 root, Item2 current, Item2 node)
    {
        if (current != null && current.HasChildren())
        {
            return current.FirstChild;
        }

        while (node != null && !ReferenceEquals(node, root) && ReferenceEquals(node, node.Parent.LastChild))
        {
            node = node.Parent;
        }

        if (node == null || ReferenceEquals(node, root))
        {
            return null;
        }

        return node.NextSibling;
    }
}
