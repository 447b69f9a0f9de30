/*
 * Holds one timestamped sweep sample of two currents and three durations read from a
 * SweepController. Equality and hashing use all six values, and the sample is written and read as
 * a fixed binary record. Read must consume the fields in exactly the order Write emits them: ticks
 * as an Int64, then two ampere values and three microsecond values as doubles, for 48 bytes per
 * record.
 */
using System;
using System.IO;

internal struct SignalReading : IDateStamped, ISerializableRecord, IEquatable<IDateStamped>
{
    private DateTime _timestamp;
    private UnitsNet.ElectricCurrent _firstCurrent;
    private UnitsNet.ElectricCurrent _secondCurrent;
    private UnitsNet.Duration _firstDuration;
    private UnitsNet.Duration _secondDuration;
    private UnitsNet.Duration _thirdDuration;

    /// <summary>
    /// Each controller value goes into a fixed slot, and that slot sets its position in the binary
    /// record, so swapping these assignments changes the stored layout.
    /// </summary>
    public SignalReading(DateTime timestamp, SweepController controller)
    {
        _timestamp = timestamp;
        _firstCurrent = controller.CalculateCurrentStep();
        _secondCurrent = controller.GetCurrentValue();
        _firstDuration = controller.GetDelayValue();
        _secondDuration = controller.GetHoldValue();
        _thirdDuration = controller.CalculateDurationStep();
    }

    // properties
    public readonly DateTime Timestamp => _timestamp;
    public readonly string Name => StringResolver.GetString(-1079746307);
    readonly DateTime IDateStamped.Timestamp() => Timestamp;
    readonly string ISerializableRecord.GetName() => Name;

    public readonly UnitsNet.ElectricCurrent GetFirstCurrent() => _firstCurrent;
    public readonly UnitsNet.ElectricCurrent GetSecondCurrent() => _secondCurrent;
    public readonly UnitsNet.Duration GetFirstDuration() => _firstDuration;
    public readonly UnitsNet.Duration GetSecondDuration() => _secondDuration;
    public readonly UnitsNet.Duration GetThirdDuration() => _thirdDuration;

    private void SetTimestamp(DateTime timestamp) => _timestamp = timestamp;
    private void SetFirstCurrent(UnitsNet.ElectricCurrent current) => _firstCurrent = current;
    private void SetSecondCurrent(UnitsNet.ElectricCurrent current) => _secondCurrent = current;
    private void SetFirstDuration(UnitsNet.Duration duration) => _firstDuration = duration;
    private void SetSecondDuration(UnitsNet.Duration duration) => _secondDuration = duration;
    private void SetThirdDuration(UnitsNet.Duration duration) => _thirdDuration = duration;

    public override readonly bool Equals(object obj) => obj is SignalReading other && this.FieldsEqual(other);
    /// <summary>
    /// Any IDateStamped that is not a SignalReading compares unequal, even when its timestamp
    /// matches.
    /// </summary>
    public readonly bool Equals(IDateStamped other) => other is SignalReading reading && this.FieldsEqual(reading);

    private readonly bool FieldsEqual(SignalReading other) =>
        (Timestamp == other.Timestamp) &&
        (GetFirstCurrent() == other.GetFirstCurrent()) &&
        (GetSecondCurrent() == other.GetSecondCurrent()) &&
        (GetFirstDuration() == other.GetFirstDuration()) &&
        (GetSecondDuration() == other.GetSecondDuration()) &&
        (GetThirdDuration() == other.GetThirdDuration());

    /// <summary>
    /// Hashes the same six values that FieldsEqual compares, so equal readings hash alike; a change
    /// to one list must be made in both.
    /// </summary>
    public override readonly int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(Timestamp);
        hash.Add(GetFirstCurrent());
        hash.Add(GetSecondCurrent());
        hash.Add(GetFirstDuration());
        hash.Add(GetSecondDuration());
        hash.Add(GetThirdDuration());
        return hash.ToHashCode();
    }

    #region IStreamable

    public void Read(BinaryReader reader, int version)
    {
        // new DateTime(long) gives an Unspecified Kind, but DateTime equality compares ticks only,
        // so a round-tripped reading still equals its source.
        SetTimestamp(new DateTime(reader.ReadInt64()));
        SetFirstCurrent(UnitsNet.ElectricCurrent.FromAmperes(reader.ReadDouble()));
        SetSecondCurrent(UnitsNet.ElectricCurrent.FromAmperes(reader.ReadDouble()));
        // Durations are rebuilt from microseconds, so a stored 1500 becomes 1.5 ms.
        SetFirstDuration(UnitsNet.Duration.FromMicroseconds(reader.ReadDouble()));
        SetSecondDuration(UnitsNet.Duration.FromMicroseconds(reader.ReadDouble()));
        SetThirdDuration(UnitsNet.Duration.FromMicroseconds(reader.ReadDouble()));
    }
    public readonly void Write(BinaryWriter writer)
    {
        // Only the tick count is stored, not the DateTime Kind.
        writer.Write((long)this.Timestamp.Ticks);
        // Values are converted to amperes and microseconds before writing, and Read rebuilds them
        // from those same units. The unit used for each slot must therefore match between the two
        // methods.
        writer.Write((double)this.GetFirstCurrent().Amperes);
        writer.Write((double)this.GetSecondCurrent().Amperes);
        writer.Write((double)this.GetFirstDuration().Microseconds);
        writer.Write((double)this.GetSecondDuration().Microseconds);
        writer.Write((double)this.GetThirdDuration().Microseconds);
    }

    #endregion IStreamable
}
