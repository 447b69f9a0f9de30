/*
 * Solves for x where the point centered + x·offset lies at distance radius from the origin, with x
 * = 0 at the scaled measurements and x = 1 at the target.
 */
using MathNet.Numerics.LinearAlgebra;
using System;

internal static class IntersectionMath
{
	public static (double xvalue1, double xvalue2) SolveQuadratic(double numerator_scaling, Vector<double> move_width2_measurements, Vector<double> target_measurements, double radius)
	{
		var centered_measurements = numerator_scaling * move_width2_measurements;

		var offset_measurements = target_measurements - centered_measurements;

		var b = offset_measurements.DotProduct(offset_measurements);

		var b_part_of_4ac = 2 * centered_measurements.DotProduct(offset_measurements);

		var c = centered_measurements.DotProduct(centered_measurements) - radius * radius;

		// This is the cancellation-free quadratic form: adding the root with b_part's sign gives
		// q, and the roots are q/(2b) and 2c/q. A negative discriminant makes both roots NaN.
		var discr_sq = b_part_of_4ac + (b_part_of_4ac >= 0 ? 1d : -1d) * Math.Sqrt(b_part_of_4ac * b_part_of_4ac - 4 * b * c);

		var xvalue1 = -discr_sq / 2 / b;
		var xvalue2 = -2 * c / discr_sq;

		return xvalue2 > xvalue1 ? (xvalue1, xvalue2) : (xvalue2, xvalue1);
	}
}
