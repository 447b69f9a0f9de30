/*
 * Derives statistics from the values returned by fqo(), using sizes from fqp() and fqq(). It gives
 * a count of values above a scaled tolerance, the first value's aite(), a ratio of the first to
 * the last used value, and a product that becomes zero when any value satisfies tdq against 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MathNet.Numerics;

internal abstract class ThresholdStatistics : MatrixBase2<Complex32>
{
	[SpecialName]
	public override int CountAboveThreshold()
	{
		Complex32 largest = fqo().__nfa6e67f0f609515e2d9517cf();
		// The threshold is tde of the largest value's aite(), times the larger of the two akcb()
		// sizes.
		double threshold = Numerics2.tde(largest.aite()) * Math.Max(fqp().akcb(), fqq().akcb());
		return Enumerable.Count((IEnumerable<Complex32>)fqo(), (Complex32 d) => (double)d.aite() > threshold);
	}

	[SpecialName]
	public override double __n7982d8f88949e865386caad1()
	{
		return fqo()[0].aite();
	}

	[SpecialName]
	public override Complex32 __n07bb6219847f5cbce11b3bb9()
	{
		// The last used index is the smaller of fqp().akcb() and fqq().akbz() minus one; sizes 4
		// and 3 give index 2.
		int index = Math.Min(fqp().akcb(), fqq().akbz()) - 1;
		Complex32 first = fqo()[0];
		float value = first.aite();
		Complex32 complex = fqo()[index];
		return (Complex32)(value / complex.aite());
	}

	[SpecialName]
	public override Complex32 Product()
	{
		// Only matching sizes are accepted; otherwise an ArgumentException is thrown before any
		// multiplication.
		if (fqp().akcb() != fqq().akbz())
		{
			throw new ArgumentException(StringResolver.GetString(-1079722496));
		}
		Complex32 product = Complex32.aisw;
		foreach (Complex32 item in (IEnumerable<Complex32>)fqo())
		{
			product *= item;
			// Checked after multiplying: the method returns zero as soon as tdq(item.aite(), 0f)
			// holds. Otherwise only product.aite() is kept in the result.
			if (Numerics2.tdq(item.aite(), 0f))
			{
				return (Complex32)0;
			}
		}
		return (Complex32)product.aite();
	}
}
