using System;
using System.ComponentModel;
using System.Globalization;
using UnitsNet;

internal sealed class DurationConverter : TypeConverter
{
	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		if (sourceType != typeof(string))
		{
			return sourceType == typeof(Duration);
		}
		return true;
	}

	public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
	{
		if (value is Duration)
		{
			Duration duration = (Duration)value;
			return duration;
		}
		if (!(UnitHelpers.TryConvertDecimal(Duration.Info, value, out var result)))
		{
			throw new FormatException(string.Format(StringResolver.GetString(-1079763497), value, StringResolver.GetString(-1079763572)));
		}
		return Duration.From(result, Duration.BaseUnit);
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		if (destinationType == typeof(string))
		{
			return UnitHelpers.FormatQuantity(value);
		}
		return base.ConvertTo(context, culture, value, destinationType);
	}
}
