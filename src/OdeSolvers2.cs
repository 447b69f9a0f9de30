internal static class OdeSolvers2
{
    /// <summary>
    /// count must be at least 2. With 1, step divides by zero and becomes infinite or NaN. With 0
    /// or less, the result[0] write throws. Example: x0=0, x1=1, count=5 gives step=0.25.
    /// </summary>
    public static double[] SolveEuler(double y0, double x0, double x1, int count, System.Func<double, double, double> f)
    {
        double step = (x1 - x0) / (count - 1);
        double x = x0;
        double y = y0;
        double[] result = new double[count];
        result[0] = y0;
        for (int i = 1; i < count; i++)
        {
            // Forward Euler uses the slope at the start of each step only.
            result[i] = y + step * f(x, y);
            x += step;
            y = result[i];
        }
        return result;
    }

    public static double[] SolveHeun(double y0, double x0, double x1, int count, System.Func<double, double, double> f)
    {
        double step = (x1 - x0) / (count - 1);
        double x = x0;
        double previous = y0;
        double[] result = new double[count];
        // The first step is a Heun predictor-corrector. It supplies the second point that the
        // two-step formula in the loop needs, so count must be at least 2.
        double slopeStart = f(x, previous);
        double slopeEnd = f(x + step, previous + step * slopeStart);
        double current = previous + 0.5 * step * (slopeStart + slopeEnd);
        result[0] = previous;
        result[1] = current;
        for (int i = 2; i < count; i++)
        {
            // Two-step Adams-Bashforth. The newer slope is taken at x+step with current and the
            // older one at x with previous, so x stays one step behind current.
            result[i] = current + step * (1.5 * f(x + step, current) - 0.5 * f(x, previous));
            x += step;
            previous = result[i - 1];
            current = result[i];
        }
        return result;
    }

    public static double[] SolveAdamsBashforth3(double y0, double x0, double x1, int count, System.Func<double, double, double> f)
    {
        double step = (x1 - x0) / (count - 1);
        double x = x0;
        double y = y0;
        double[] result = new double[count];
        result[0] = y0;
        // Three Runge-Kutta 4 steps give result[1] and result[2]. count below 3 makes the write to
        // result[2] throw.
        for (int i = 1; i < 3; i++)
        {
            double k1 = step * f(x, y);
            double k2 = step * f(x + step / 2d, y + k1 / 2d);
            double k3 = step * f(x + step / 2d, y + k2 / 2d);
            double k4 = step * f(x + step, y + k3);
            result[i] = y + (k1 + 2d * k2 + 2d * k3 + k4) / 6d;
            x += step;
            y = result[i];
        }
        for (int i = 3; i < count; i++)
        {
            // x is now the abscissa of result[i-1]. The weights 23, -16 and 5 sum to 12, so a
            // constant slope advances y by exactly step times that slope.
            double sum = 23d * f(x, result[i - 1])
                - 16d * f(x - step, result[i - 2])
                + 5d * f(x - 2d * step, result[i - 3]);
            result[i] = result[i - 1] + step * sum / 12d;
            x += step;
        }
        return result;
    }

    public static double[] SolveAdamsBashforth4(double y0, double x0, double x1, int count, System.Func<double, double, double> f)
    {
        double step = (x1 - x0) / (count - 1);
        double x = x0;
        double y = y0;
        double[] result = new double[count];
        result[0] = y0;
        // The Runge-Kutta start fills result[1..3], so count must be at least 4.
        for (int i = 1; i < 4; i++)
        {
            double k1 = step * f(x, y);
            double k2 = step * f(x + step / 2d, y + k1 / 2d);
            double k3 = step * f(x + step / 2d, y + k2 / 2d);
            double k4 = step * f(x + step, y + k3);
            result[i] = y + (k1 + 2d * k2 + 2d * k3 + k4) / 6d;
            x += step;
            y = result[i];
        }
        for (int i = 4; i < count; i++)
        {
            // The weights 55, -59, 37 and -9 sum to 24, matching the divisor.
            double sum = 55d * f(x, result[i - 1])
                - 59d * f(x - step, result[i - 2])
                + 37d * f(x - 2d * step, result[i - 3])
                - 9d * f(x - 3d * step, result[i - 4]);
            result[i] = result[i - 1] + step * sum / 24d;
            x += step;
        }
        return result;
    }
}
