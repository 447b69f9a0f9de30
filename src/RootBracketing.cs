/*
 * Finds intervals over which a real function changes sign, as starting brackets for root finding.
 * EnumerateBrackets yields each sign-change interval on an even grid, TryExpandBracket widens the
 * interval outward, TrySubdivideBracket scans a grid for the first sign change, and TryFindBracket
 * tries expansion before subdivision. The Try methods restore the caller's bounds when they fail.
 */
using System;
using System.Collections.Generic;

internal static class RootBracketing
{
	public static IEnumerable<(double, double)> EnumerateBrackets(Func<double, double> function, double lowerBound, double upperBound, int subdivisions)
	{
		double lowerValue = function(lowerBound);
		double upperValue = function(upperBound);
		// If the endpoints already differ in sign, including one being exactly zero, the whole
		// interval is the only result and no scan happens.
		if (Math.Sign(lowerValue) != Math.Sign(upperValue))
		{
			yield return (lowerBound, upperBound);
			yield break;
		}
		// Example: bounds 0 and 1 with 4 subdivisions give step 0.25 and probes at 0.25, 0.5, 0.75
		// and 1.
		double step = (upperBound - lowerBound) / (double)subdivisions;
		double position = lowerBound;
		int sign = Math.Sign(lowerValue);
		for (int j = 0; j < subdivisions; j++)
		{
			double next = position + step;
			double value = function(next);
			// An infinite sample moves the position forward without updating the sign, so the next
			// bracket starts after that point.
			if (double.IsInfinity(value))
			{
				position = next;
			}
			else
			{
				if (Math.Sign(value) != sign)
				{
					yield return (position, next);
					sign = Math.Sign(value);
				}
				position = next;
			}
		}
	}

	public static bool TryExpandBracket(Func<double, double> function, ref double lowerBound, ref double upperBound, double factor, int maxIterations)
	{
		double originalLower = lowerBound;
		double originalUpper = upperBound;
		if (lowerBound >= upperBound)
		{
			throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079709894), StringResolver.GetString(-1079710001));
		}
		double lowerValue = function(lowerBound);
		double upperValue = function(upperBound);
		for (int i = 0; i < maxIterations; i++)
		{
			if (Math.Sign(lowerValue) != Math.Sign(upperValue))
			{
				return true;
			}
			// The endpoint with the smaller magnitude is pushed outward by factor times the
			// current width; with bounds 0 and 1 and factor 1.6, the lower bound becomes -1.6.
			if (Math.Abs(lowerValue) < Math.Abs(upperValue))
			{
				lowerBound += factor * (lowerBound - upperBound);
				lowerValue = function(lowerBound);
			}
			else
			{
				upperBound += factor * (upperBound - lowerBound);
				upperValue = function(upperBound);
			}
		}
		lowerBound = originalLower;
		upperBound = originalUpper;
		return false;
	}

	public static bool TrySubdivideBracket(Func<double, double> function, ref double lowerBound, ref double upperBound, int subdivisions)
	{
		double originalLower = lowerBound;
		double originalUpper = upperBound;
		if (lowerBound >= upperBound)
		{
			throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079709975), StringResolver.GetString(-1079710001));
		}
		double lowerValue = function(lowerBound);
		double upperValue = function(upperBound);
		if (Math.Sign(lowerValue) != Math.Sign(upperValue))
		{
			return true;
		}
		double step = (upperBound - lowerBound) / subdivisions;
		double position = lowerBound;
		int sign = Math.Sign(lowerValue);
		for (int i = 0; i < subdivisions; i++)
		{
			double next = position + step;
			double value = function(next);
			if (double.IsInfinity(value))
			{
				position = next;
			}
			else
			{
				// Returns the first sub-interval whose right sample differs in sign from the last
				// finite sample.
				if (Math.Sign(value) != sign)
				{
					lowerBound = position;
					upperBound = next;
					return true;
				}
				position = next;
			}
		}
		lowerBound = originalLower;
		upperBound = originalUpper;
		return false;
	}

	public static bool TryFindBracket(Func<double, double> function, ref double lowerBound, ref double upperBound, double factor, int expansionIterations, int subdivisions)
	{
		if (TryExpandBracket(function, ref lowerBound, ref upperBound, factor, expansionIterations))
		{
			return true;
		}
		return TrySubdivideBracket(function, ref lowerBound, ref upperBound, subdivisions);
	}
}
