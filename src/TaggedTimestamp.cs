/*
 * Pairs a timestamp with a string-to-string tag map and gives the pair value equality, a matching
 * hash and a binary round trip. Equality and hashing treat the tags as an unordered set of
 * key–value pairs, so maps filled in different orders still compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

/// <summary>
/// As a mutable struct, SetTimestamp and Read change only the copy they are called on, and a
/// default instance has null tags.
/// </summary>
internal struct TaggedTimestamp : IDateStamped, ISerializableRecord, IEquatable<IDateStamped>
{
    private DateTime _dateTime;
    private Dictionary<string, string> _items;

    public readonly DateTime Timestamp()
    {
        return _dateTime;
    }

    public void SetTimestamp(DateTime value)
    {
        _dateTime = value;
    }

    public string GetName()
    {
        return StringResolver.GetString(-1079746197);
    }

    public readonly Dictionary<string, string> GetTags()
    {
        return _items;
    }

    private void SetTags(Dictionary<string, string> value)
    {
        _items = value;
    }

    public readonly bool Equals(IDateStamped other)
    {
        // Delegates to the object overload, so an IDateStamped of any other type is never equal.
        return Equals((object)other);
    }

    public override readonly bool Equals(object obj)
    {
        if (!(obj is TaggedTimestamp other))
        {
            return false;
        }
        // Tag sets must both be null, or both non-null with the same count.
        if (GetTags() != null && other.GetTags() == null || GetTags() == null && other.GetTags() != null || GetTags() != null && GetTags().Count != other.GetTags().Count)
        {
            return false;
        }
        // With the counts already equal, finding every pair of this map, key and value both, in
        // the other map proves the two maps hold the same entries.
        foreach (var item in GetTags() ?? Enumerable.Empty<KeyValuePair<string, string>>())
        {
            if (!other.GetTags().Contains(item))
            {
                return false;
            }
        }
        // DateTime equality compares ticks only, so timestamps that differ only in Kind are still
        // equal.
        return Timestamp() == other.Timestamp();
    }

    public override readonly int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(Timestamp());
        // Per-pair hashes are combined independently of enumeration order. Null tags throw here.
        int tagHash = 0;
        foreach (var item in GetTags())
        {
            // XOR makes the combined tag hash independent of enumeration order, which keeps it
            // consistent with Equals.
            tagHash ^= HashCode.Combine(item.Key, item.Value);
        }
        hash.Add(tagHash);
        return hash.ToHashCode();
    }

    public void Read(BinaryReader br, int version)
    {
        // The DateTime is rebuilt from raw ticks, so its Kind comes back as Unspecified.
        SetTimestamp(new DateTime(br.ReadInt64()));
        var c = br.ReadInt32();
        SetTags(new Dictionary<string, string>(c));
        for (int i = 0; i < c; i++)
        {
            // A duplicate key in the stream makes Add throw.
            GetTags().Add(br.ReadString(), br.ReadString());
        }
    }

    public void Write(BinaryWriter bw)
    {
        bw.Write(Timestamp().Ticks);
        // The layout is ticks, then the pair count, then a key string and a value string for each
        // pair, which is the order Read consumes.
        bw.Write(GetTags().Count);
        foreach (var item in GetTags())
        {
            bw.Write(item.Key);
            bw.Write(item.Value);
        }
    }
}
