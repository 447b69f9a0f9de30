using System;
using System.ComponentModel;
using System.Globalization;

/// <summary>
/// Converts strings to keys that compare case-insensitively.
/// </summary>
internal sealed class CaseInsensitiveKeyConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        // Only string sources are accepted, so ConvertFrom can cast without checking.
        return sourceType == typeof(string);
    }

    /// <summary>
    /// Keys built here compare with OrdinalIgnoreCase, so "Load" and "LOAD" give equal keys.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        return new StringKey((string)value, StringComparison.OrdinalIgnoreCase);
    }
}
