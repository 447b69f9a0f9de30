using System;
using System.IO;
using LibSlammer;

/// <summary>
/// A BoundedValue that can also sweep: from a lower to an upper bound over a number of steps, linear
/// or logarithmic, when active. Its fixed value is used when the sweep is off. The sweep flag and
/// the bounds go by several names.
/// </summary>
public class SweepParameter<T> : BoundedValue<T> where T : IComparable<T>
{
	private T lowerBound;
	private T upperBound;
	// Ten steps a decade, or ten points, unless set: a sweep of zero steps has no points.
	private long step = 10;
	private bool active;
	private SweepType sweepKind;

	public SweepParameter()
	{
	}

	/// <summary>
	/// Copies the value, and the sweep too when the source is a SweepParameter; with keepSweep false
	/// the copy holds a single value.
	/// </summary>
	public SweepParameter(BoundedValue<T> source, bool keepSweep) : base(source)
	{
		if (!keepSweep)
			SetActive(false);
	}

	public T GetLowerBound() => lowerBound;
	public void SetLowerBound(T value) => lowerBound = value;
	public T GetUpperBound() => upperBound;
	public void SetUpperBound(T value) => upperBound = value;
	public long GetStep() => step;
	public void SetStep(long value) => step = value;
	public SweepType GetSweepKind() => sweepKind;
	public void SetSweepKind(SweepType value) => sweepKind = value;
	public bool IsActive() => active;
	public void SetActive(bool value) => active = value;

	public bool IsSweepEnabled() => IsActive();
	public bool IsSweep => IsActive();
	public SweepType Value => GetSweepKind();

	public override void CopyFrom(BoundedValue<T> source)
	{
		base.CopyFrom(source);
		CopySweep(source);
	}

	/// <summary>
	/// Takes the sweep of a source that is a SweepParameter; any other source leaves it.
	/// </summary>
	public void CopySweep(BoundedValue<T> source)
	{
		if (source is SweepParameter<T> sweep)
		{
			SetLowerBound(sweep.GetLowerBound());
			SetUpperBound(sweep.GetUpperBound());
			SetStep(sweep.GetStep());
			SetActive(sweep.IsActive());
			SetSweepKind(sweep.GetSweepKind());
		}
	}

	/// <summary>
	/// Setting the range also keeps the sweep's bounds inside it.
	/// </summary>
	public override void SetRange(T minimum, T maximum)
	{
		base.SetRange(minimum, maximum);
		SetLowerBound(Clamp(GetLowerBound(), minimum, maximum));
		SetUpperBound(Clamp(GetUpperBound(), minimum, maximum));
	}

	/// <summary>
	/// The sweep follows the value: lower and upper bound through the value's own reader, then the
	/// step, the active flag and the sweep kind.
	/// </summary>
	public override void ReadFrom(BinaryReader reader)
	{
		base.ReadFrom(reader);
		SetLowerBound(ReadValue(reader));
		SetUpperBound(ReadValue(reader));
		SetStep(reader.ReadInt64());
		SetActive(reader.ReadBoolean());
		SetSweepKind((SweepType)reader.ReadInt32());
	}

	public override void WriteTo(BinaryWriter writer)
	{
		base.WriteTo(writer);
		WriteValue(writer, GetLowerBound());
		WriteValue(writer, GetUpperBound());
		writer.Write(GetStep());
		writer.Write(IsActive());
		writer.Write((int)GetSweepKind());
	}

	private static T Clamp(T value, T minimum, T maximum)
	{
		if (value.CompareTo(minimum) < 0)
			return minimum;
		return value.CompareTo(maximum) > 0 ? maximum : value;
	}
}
