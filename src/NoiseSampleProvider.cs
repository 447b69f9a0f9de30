/*
 * Produces one-dimensional gradient noise: each Read samples the curve at sampleIndex·frequency
 * and maps it from its midpoint onto the minimum–maximum range. A random byte table chooses the
 * gradient at each integer cell. Reset rewinds the index and draws a new table, so the sequence
 * changes.
 */
using System;
using System.Collections.Generic;

internal sealed class NoiseSampleProvider : IModel
{
	private double minimum;

	private double maximum;

	private double frequency;

	private int sampleIndex;

	private readonly byte[] permutation = new byte[512];

	private readonly Random random = new Random();

	public NoiseSampleProvider()
	{
		fnk(new Dictionary<string, Action<double>>
		{
			{
				StringResolver.GetString(-1079719348),
				SetMinimum
			},
			{
				StringResolver.GetString(-1079719335),
				SetMaximum
			},
			{
				StringResolver.GetString(-1079719650),
				delegate(double value)
				{
					frequency = value;
				}
			}
		});
		minimum = -1.0;
		maximum = 1.0;
		frequency = 0.02;
		random.NextBytes(permutation);
	}

	private double Noise(double position)
	{
		// Rounds toward negative infinity for non-integers; an integer position such as 3.0 lands
		// in cell 2 with offset 1, which still gives 0 there.
		int cell = ((int)position < position) ? (int)position : ((int)position - 1);
		int left = cell;
		// Only the low 8 bits index the table, so the curve repeats every 256 units.
		int right = (left + 1) & 0xFF;
		double offset = position - left;
		double offsetRight = offset - 1.0;
		left &= 0xFF;
		return 0.188 * Lerp(Fade(offset), Gradient(permutation[left], offset), Gradient(permutation[right], offsetRight));
	}

	private static double Gradient(int hash, double distance)
	{
		int num = hash & 0xF;
		// Gradient slopes run from 1 to 8, and bit 3 of the hash flips the sign.
		double num2 = (double)(num & 7) + 1.0;
		if ((num & 8) != 0)
		{
			return 0.0 - num2 * distance;
		}
		return num2 * distance;
	}

	private static double Fade(double t)
	{
		// Uses 6t⁵ − 15t⁴ + 10t³, which has zero slope at t = 0 and t = 1, so cells join smoothly.
		return t * t * t * (t * (t * 6.0 - 15.0) + 10.0);
	}

	private static double Lerp(double t, double from, double to)
	{
		return from + t * (to - from);
	}

	public override float Read()
	{
		// With minimum 0 and maximum 10 this computes noise·5 + 5.
		float result = (float)(Noise((double)sampleIndex * frequency) * (maximum - minimum) / 2.0 + (maximum + minimum) / 2.0);
		sampleIndex++;
		return result;
	}

	public override void Reset()
	{
		sampleIndex = 0;
		random.NextBytes(permutation);
	}

	protected override DataSeries SaveState()
	{
		Guard.nmd(minimum, maximum, StringResolver.GetString(-1079719638), StringResolver.GetString(-1079719628));
		return base.SaveState();
	}

	private void SetMinimum(double value)
	{
		minimum = value;
	}

	private void SetMaximum(double value)
	{
		maximum = value;
	}
}
