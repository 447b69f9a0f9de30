/*
 * Finds the minimizer of a quadratic model along the projected steepest-descent path inside box
 * bounds. Solve sorts the steps at which coordinates hit a bound and walks the path segment by
 * segment, freezing coordinates as it goes. It stops once the line minimizer lies within a
 * segment, and ActiveSetResult returns the point and the frozen flags.
 */
using System;
using System.Collections.Generic;
using MathNet.Numerics.LinearAlgebra;

internal static class BoundedSolver
{
	public static ActiveSetResult Solve(Vector<double> x, Vector<double> gradient, Matrix<double> hessian, Vector<double> lower, Vector<double> upper)
	{
		List<bool> isFixed = new List<bool>(x.Count);
		List<double> breakpoints = new List<double>(x.Count);
		for (int i = 0; i < x.Count; i++)
		{
			breakpoints.Add(0.0);
			isFixed.Add(false);
			if (gradient[i] < 0.0)
			{
				// Step along -gradient at which coordinate i reaches its bound: x=1, upper=3,
				// gradient=-2 gives (1-3)/-2 = 1, and 1+2·1 = 3.
				breakpoints[i] = (x[i] - upper[i]) / gradient[i];
			}
			else if (gradient[i] > 0.0)
			{
				breakpoints[i] = (x[i] - lower[i]) / gradient[i];
			}
			else if (Math.Abs(x[i] - upper[i]) < 4.94e-322 || Math.Abs(x[i] - lower[i]) < 4.94e-322)
			{
				breakpoints[i] = 0.0;
			}
			else
			{
				breakpoints[i] = double.PositiveInfinity;
			}
		}

		List<double> sorted = new List<double>(x.Count);
		sorted.AddRange(breakpoints);
		sorted.Sort();

		Vector<double> direction = -gradient;
		for (int i = 0; i < direction.Count; i++)
		{
			// Coordinates already at a blocking bound take no part in the first segment.
			if (breakpoints[i] <= 0.0)
			{
				direction[i] *= 0.0;
			}
		}

		int segment = -1;
		Vector<double> point = x;
		double slope = gradient * direction;
		double curvature = direction * hessian * direction;
		double step = -slope / curvature;
		double interval = sorted[0];
		// The minimizer of slope·t + curvature·t²/2 lies before the first breakpoint, so no
		// coordinate is frozen.
		if (step < interval)
		{
			return new ActiveSetResult(point + step * direction, 0, isFixed);
		}

		int activeCount;
		do
		{
			// With no breakpoint left to move to, it steps to the end of the current segment and
			// reports every coordinate as active.
			if (segment + 1 >= sorted.Count - 1)
			{
				isFixed[isFixed.Count - 1] = true;
				return new ActiveSetResult(point + interval * direction, lower.Count, isFixed);
			}
			segment++;
			point += direction * interval;
			interval = sorted[segment + 1] - sorted[segment];
			activeCount = 0;
			for (int i = 0; i < direction.Count; i++)
			{
				if (sorted[segment] >= breakpoints[i])
				{
					direction[i] *= 0.0;
					isFixed[i] = true;
					activeCount++;
				}
			}
			if (double.IsPositiveInfinity(sorted[segment + 1]))
			{
				return new ActiveSetResult(point, activeCount, isFixed);
			}
			// Slope at the segment start, including the Hessian term for the distance already
			// travelled from x.
			double derivative = gradient * direction + (point - x) * hessian * direction;
			curvature = direction * hessian * direction;
			step = -derivative / curvature;
		}
		while (!(step < interval));

		return new ActiveSetResult(point + step * direction, activeCount, isFixed);
	}

	[Marker]
	public struct ActiveSetResult
	{
		private readonly Vector<double> solution;
		private readonly int activeCount;
		private readonly List<bool> activeSet;

		public ActiveSetResult(Vector<double> solution, int activeCount, List<bool> activeSet)
		{
			this.solution = solution;
			this.activeCount = activeCount;
			this.activeSet = activeSet;
		}

		public Vector<double> GetSolution()
		{
			return solution;
		}

		public int GetActiveCount()
		{
			return activeCount;
		}

		public List<bool> GetActiveSet()
		{
			return activeSet;
		}
	}
}
