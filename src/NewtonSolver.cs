/*
 * Finds a root of f by Newton's method inside the bracket from lowerBound to upperBound. The two
 * Solve methods pick a starting point (the bracket midpoint, or a given guess) and delegate to
 * TryNewton. They turn a false result into a non-convergence exception.
 */
using System;
using ConvergenceException = MathNet.Numerics.NonConvergenceException;

internal static class NewtonSolver
{
    public static double SolveNewtonMidpoint(Func<double, double> f, Func<double, double> df, double lowerBound, double upperBound, double accuracy, int maxIterations)
    {
        double root;
        if (TryNewton(f, df, 0.5 * (lowerBound + upperBound), lowerBound, upperBound, accuracy, maxIterations, out root))
        {
            return root;
        }

        throw new ConvergenceException(StringResolver.GetString(-1079709726));
    }

    public static double SolveNewton(Func<double, double> f, Func<double, double> df, double initialGuess, double lowerBound, double upperBound, double accuracy, int maxIterations)
    {
        double root;
        if (TryNewton(f, df, initialGuess, lowerBound, upperBound, accuracy, maxIterations, out root))
        {
            return root;
        }

        throw new ConvergenceException(StringResolver.GetString(-1079709726));
    }

    public static bool TryNewton(Func<double, double> f, Func<double, double> df, double initialGuess, double lowerBound, double upperBound, double accuracy, int maxIterations, out double root)
    {
        if (accuracy <= 0.0)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079709925), StringResolver.GetString(-1079711687));
        }

        root = initialGuess;
        // The loop also stops once an update leaves the bracket, so a step that overshoots the
        // bounds ends in failure rather than being clamped.
        for (var i = 0; i < maxIterations && root >= lowerBound && root <= upperBound; i++)
        {
            var fx = f(root);
            if (fx == 0.0)
            {
                return true;
            }

            var dfx = df(root);
            // A zero derivative with nonzero fx makes step infinite. That moves root outside
            // finite bounds, so the loop ends and false is returned.
            var step = fx / dfx;
            root = root - step;
            // Both the step and f at the pre-step point must be under accuracy, and the root
            // returned is the already-updated point. E.g. f = x² − 2, df = 2x, start 1.5: fx =
            // 0.25, step ≈ 0.0833, root ≈ 1.4167, which is not yet accepted for accuracy 1e-6.
            if (Math.Abs(step) < accuracy && Math.Abs(fx) < accuracy)
            {
                return true;
            }
        }

        return false;
    }
}
