/*
 * Wraps a string as a value type whose equality, ordering and hashing all use that string,
 * compared ordinally. The seven static instances are built from resolved strings.
 */
using System;

[Marker]
internal struct Label2 : brw<Label2>, IEquatable<Label2>, IComparable<Label2>, dlj, IComparable
{
	[Nullability((byte)1)]
	private readonly string value;

	public static Label2 ValueOne = new Label2(StringResolver.GetString(-1079663530));

	public static Label2 ValueTwo = new Label2(StringResolver.GetString(-1079740240));

	public static Label2 ValueThree = new Label2(StringResolver.GetString(-1079714176));

	public static Label2 ValueFour = new Label2(StringResolver.GetString(-1079668484));

	public static Label2 ValueFive = new Label2(StringResolver.GetString(-1079668595));

	public static Label2 ValueSix = new Label2(StringResolver.GetString(-1079668578));

	public static Label2 ValueSeven = new Label2(StringResolver.GetString(-1079657929));

	public Label2(string value)
	{
		this.value = value;
	}

	[ByteTag((byte)1)]
	string dlj.__n0381978aa62e6256e342aa7e()
	{
		return value;
	}

	public int CompareTo(Label2 other)
	{
		return string.Compare(value, other.value, StringComparison.Ordinal);
	}

	[ByteTag((byte)2)]
	public int CompareTo(object obj)
	{
		// Null sorts first, so any instance compares greater than null. An argument of another
		// type throws.
		if (obj == null)
		{
			return 1;
		}
		if (!(obj is Label2))
		{
			throw new ArgumentException(StringResolver.GetString(-1079668592));
		}
		Label2 other = (Label2)obj;
		return CompareTo(other);
	}

	public bool Equals(Label2 other)
	{
		// Ordinal and case-sensitive; two default instances, both holding null, count as equal.
		return string.Equals(value, other.value, StringComparison.Ordinal);
	}

	[ByteTag((byte)2)]
	public override bool Equals(object obj)
	{
		if (obj is Label2 other)
		{
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Ordinally equal strings have equal hash codes, which keeps hashing consistent with
		// Equals.
		return value.GetHashCode();
	}

	[ByteTag((byte)1)]
	public override string ToString()
	{
		return value;
	}
}
