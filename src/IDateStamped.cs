/*
 * Serializable record that is equatable to other IDateStamped values and carries a Timestamp.
 */
using System;

public interface IDateStamped : ISerializableRecord, IEquatable<IDateStamped>
{
	DateTime Timestamp();
}
