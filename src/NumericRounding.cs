using System;

internal static class NumericRounding
{
	public static double Round(double value, int decimals) => Math.Round(value, Math.Max(0, Math.Min(15, decimals)), MidpointRounding.AwayFromZero);
}
