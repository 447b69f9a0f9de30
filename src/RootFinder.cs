using System;
using ConvergenceException = MathNet.Numerics.NonConvergenceException;

internal static class RootFinder
{
    /// <summary>
    /// The result of TryFindBracket is not checked. If no bracket is found, FindRoot still runs and
    /// throws ConvergenceException because the endpoints share a sign.
    /// </summary>
    public static double SolveRoot(Func<double, double> f, double intervalLow, double intervalHigh, double epsilon, int maxIterations, double expansionFactor, int maxExpansions)
    {
        // Widen the interval until it brackets a root.
        RootBracketing.TryFindBracket(f, ref intervalLow, ref intervalHigh, expansionFactor, maxExpansions, maxExpansions * 10);

        return FindRoot(f, intervalLow, intervalHigh, epsilon, maxIterations);
    }

    /// <summary>
    /// This is the throwing form of TryFindRoot. It throws ConvergenceException on any false
    /// result, including a same-sign interval.
    /// </summary>
    public static double FindRoot(Func<double, double> f, double intervalLow, double intervalHigh, double epsilon, int maxIterations)
    {
        if (!TryFindRoot(f, intervalLow, intervalHigh, epsilon, maxIterations, out double root))
            throw new ConvergenceException("Root not found on the supplied interval.");

        return root;
    }

    /// <summary>
    /// This returns true only when an endpoint is an exact zero, when the tolerance test passes, or
    /// when the midpoint sign is zero. It returns false when the endpoints share a sign, the
    /// interval stops splitting, or the iterations run out.
    /// </summary>
    public static bool TryFindRoot(Func<double, double> f, double intervalLow, double intervalHigh, double epsilon, int maxIterations, out double root)
    {
        if (epsilon <= 0)
            throw new ArgumentOutOfRangeException(nameof(epsilon), nameof(epsilon) + " must be > 0.");

        // Ensure the interval is expressed low to high.
        if (intervalHigh < intervalLow)
        {
            double temp = intervalHigh;
            intervalHigh = intervalLow;
            intervalLow = temp;
        }

        // There may be a root on the endpoint.
        double f0 = f(intervalLow);
        // Math.Sign throws ArithmeticException for NaN, so an f that yields NaN throws here rather
        // than returning false.
        if (Math.Sign(f0) == 0)
        {
            root = intervalLow;
            return true;
        }

        double fend = f(intervalHigh);
        if (Math.Sign(fend) == 0)
        {
            root = intervalHigh;
            return true;
        }

        // Initialize the middle point of the interval.
        root = 0.5 * (intervalLow + intervalHigh);

        // Confirm that a root exists on the interval.
        if (Math.Sign(f0) == Math.Sign(fend))
            return false;

        // Iterate to find the root.
        for (int i = 0; i <= maxIterations; ++i)
        {
            // Get the value of the function on the current interval center.
            double fM = f(root);

            // If the middle of the interval is sufficiently small, we are done. 
            if (intervalHigh - intervalLow <= 2 * epsilon && Math.Abs(fM) <= epsilon)
                return true;

            // If the interval can not be partitioned any further, we are done.
            if (intervalLow == root || intervalHigh == root)
                return false;

            // Evaluate the function on the right and recompute the center.
            if (Math.Sign(fM) == Math.Sign(f0))
            {
                // The stored endpoint value must follow its endpoint, because each step compares
                // the midpoint sign against the current ends.
                intervalLow = root;
                f0 = fM;
            }
            else if (Math.Sign(fM) == Math.Sign(fend))
            {
                intervalHigh = root;
                fend = fM;
            }
            else
            {
                // In this case it means that the exact root is here. 
                return true;
            }
            // The width halves on each pass. Starting from width 1 with epsilon 0.001, nine
            // halvings give 1/512 ≈ 0.00195, which is within the 0.002 limit. The loop allows
            // maxIterations + 1 midpoint evaluations.
            root = 0.5 * (intervalLow + intervalHigh);
        }

        // If we get here the iteration count has been exceeded.
        return false;
    }
}
