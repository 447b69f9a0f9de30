/*
 * Holds one immutable measurement of potential and current on a byte-numbered channel, with lead
 * and hold durations, stamped with the local time at construction. Equality and hashing both cover
 * all six fields, timestamp included, so equal values measured at different moments are not equal.
 */
using System;using UnitsNet;

/// <summary>
/// A time-stamped reading of potential and current on one channel.
/// </summary>
internal readonly partial struct ElectricReading : IDateStamped, ISerializableRecord, IEquatable<IDateStamped>
{
    private readonly DateTime timestamp;
    public readonly byte channel;
    public readonly ElectricPotential potential;
    public readonly ElectricCurrent current;
    public readonly Duration leadTime;
    public readonly Duration holdTime;

    public ElectricReading(byte channel, ElectricPotential potential, ElectricCurrent current, Duration leadTime, Duration holdTime)
    {
        // Taken from the local clock when the constructor runs, so the stamp marks creation rather
        // than any time passed in.
        timestamp = DateTime.Now;
        this.channel = channel;
        this.potential = potential;
        this.current = current;
        this.leadTime = leadTime;
        this.holdTime = holdTime;
    }

    public DateTime Timestamp => timestamp;

    public string Name => StringResolver.GetString(-1079746281);

    public bool Equals(IDateStamped other)
    {
        // Casting to object routes through the override below, so only another ElectricReading can
        // compare equal; any other IDateStamped, or null, gives false.
        return Equals((object)other);
    }

    public override bool Equals(object obj)
    {
        if (obj is ElectricReading other)
        {
            return channel == other.channel && potential == other.potential && current == other.current && leadTime == other.leadTime && holdTime == other.holdTime && timestamp == other.timestamp;
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Hashes the same six fields that Equals compares, so readings that compare equal also
        // hash alike.
        var hash = new HashCode();
        hash.Add(channel);
        hash.Add(potential);
        hash.Add(current);
        hash.Add(leadTime);
        hash.Add(holdTime);
        hash.Add(timestamp);
        return hash.ToHashCode();
    }
}
