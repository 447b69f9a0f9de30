using System;
using System.IO;
using UnitsNet;

/// <summary>
/// Three levels of one quantity: minimum, nominal and maximum (a channel's voltage limits). Each
/// level goes by several names; Changed is raised whenever one is set.
/// </summary>
public sealed class Measurement<T> where T : struct, IQuantity
{
	private T minimum;
	private T nominal;
	private T maximum;

	public event EventHandler Changed;

	public T GetMinimum() => minimum;
	public T GetNominal() => nominal;
	public T GetMaximum() => maximum;

	public void SetMinimum(T value) => Set(ref minimum, value);
	public void SetNominal(T value) => Set(ref nominal, value);
	public void SetMaximum(T value) => Set(ref maximum, value);

	public void SetPositive(T value) => SetMinimum(value);
	public void SetNegative(T value) => SetNominal(value);
	public void SetZero(T value) => SetMaximum(value);

	/// <summary>
	/// These take the level in the quantity's base unit (volts for a voltage).
	/// </summary>
	public void SetMinimum(decimal value) => SetMinimum(FromBase((double)value));
	public void SetNominal(decimal value) => SetNominal(FromBase((double)value));
	public void SetMaximum(decimal value) => SetMaximum(FromBase((double)value));

	/// <summary>
	/// Parses quantity text ("3.6 V", "3600 mV") to a level in the base unit; false leaves 0.
	/// </summary>
	public bool TryParse(string text, out decimal value)
	{
		bool parsed = UnitHelpers.TryParseQuantity(text ?? string.Empty, out T quantity);
		value = parsed ? (decimal)ToBase(quantity) : 0m;
		return parsed;
	}

	public string Format(decimal value) => UnitHelpers.FormatQuantity(FromBase((double)value));

	/// <summary>
	/// The levels are stored as three doubles in the base unit, minimum first.
	/// </summary>
	public void Read(BinaryReader reader, int version)
	{
		minimum = FromBase(reader.ReadDouble());
		nominal = FromBase(reader.ReadDouble());
		maximum = FromBase(reader.ReadDouble());
		Changed?.Invoke(this, EventArgs.Empty);
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write(ToBase(minimum));
		writer.Write(ToBase(nominal));
		writer.Write(ToBase(maximum));
	}

	private void Set(ref T level, T value)
	{
		level = value;
		Changed?.Invoke(this, EventArgs.Empty);
	}

	private static double ToBase(T value) => value.As(value.QuantityInfo.BaseUnitInfo.Value);

	private static T FromBase(double value) => (T)Quantity.From(value, default(T).QuantityInfo.BaseUnitInfo.Value);
}
