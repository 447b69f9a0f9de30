/*
 * Draws a bounded integer from a RandomNumberGenerator.
 */
using System;
using System.Security.Cryptography;

internal static partial class RandomExtensions
{
	public static int NextInt(this RandomNumberGenerator rng, int min, int max)
	{
		if (min == max)
		{
			return min;
		}
		if (min > max)
		{
			throw new ArgumentOutOfRangeException();
		}
		// The tgf value modulo the span is shifted by min, then clamped into min..max.
		long num = tgf(rng) % (long)(max - min);
		num += (long)min;
		return (int)Math.Max((long)min, Math.Min(num, (long)max));
	}
}
