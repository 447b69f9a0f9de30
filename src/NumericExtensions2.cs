using System.Diagnostics.CodeAnalysis;

internal static class NumericExtensions2
{
    /// <summary>
    /// True only for the eleven built-in integer, floating-point and decimal types; null, char and
    /// bool give false.
    /// </summary>
    public static bool IsNumeric(this object obj)
    {
        return obj is sbyte || obj is short || obj is int || obj is long ||
               obj is byte || obj is ushort || obj is uint || obj is ulong ||
               obj is float || obj is double || obj is decimal;
    }
}
