/*
 * Builds sample arrays of length points for common window shapes, each value computed from its
 * index i alone. Most shapes come in a symmetric form and a periodic form. The symmetric form
 * divides the span by length - 1, so the last sample lands on the end phase and the array mirrors
 * around its centre. The periodic form divides by length, so the last sample stops one step short.
 * A length of 0 gives an empty array. In the symmetric cosine-based forms, a length of 1 divides
 * by zero and yields a single NaN.
 */
using System;

internal static class WindowFunctions
{
    public static double[] Hamming(int length)
    {
        double omega = (2 * Math.PI) / (length - 1);
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
            result[i] = 0.53836 + -0.46164 * Math.Cos(i * omega);
        return result;
    }

    public static double[] HammingPeriodic(int length)
    {
        double omega = 2 * Math.PI / length;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
            result[i] = 0.53836 + -0.46164 * Math.Cos(i * omega);
        return result;
    }

    public static double[] Hann(int length)
    {
        double omega = (2 * Math.PI) / (length - 1);
        double[] result = new double[length];
        // Example: length 5 gives omega = pi/2 and values 0, 0.5, 1, 0.5, 0; HannPeriodic with
        // length 4 gives 0, 0.5, 1, 0.5, the first four of that symmetric array.
        for (int i = 0; i < result.Length; i++)
            result[i] = 0.5 - 0.5 * Math.Cos(i * omega);
        return result;
    }

    public static double[] HannPeriodic(int length)
    {
        double omega = 2 * Math.PI / length;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
            result[i] = 0.5 - 0.5 * Math.Cos(i * omega);
        return result;
    }

    public static double[] Sine(int length)
    {
        double omega = Math.PI / (length - 1);
        double[] result = new double[length];
        // Covers half a sine period, so the ends are 0 and the centre of an odd length is
        // sin(pi/2) = 1.
        for (int i = 0; i < result.Length; i++)
            result[i] = Math.Sin(i * omega);
        return result;
    }

    public static double[] SinePeriodic(int length)
    {
        double omega = Math.PI / length;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
            result[i] = Math.Sin(i * omega);
        return result;
    }

    public static double[] Welch(int length)
    {
        double omega = 2.0 / (length - 1);
        double[] result = new double[length];
        // Feeds MathHelpers.Welch points spread evenly from -1 at i = 0 to 1 at the last index;
        // length 5 gives -1, -0.5, 0, 0.5, 1, while the periodic form stops one step before 1.
        for (int i = 0; i < result.Length; i++)
            result[i] = MathHelpers.Welch(i * omega - 1.0);
        return result;
    }

    public static double[] WelchPeriodic(int length)
    {
        double omega = 2.0 / length;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
            result[i] = MathHelpers.Welch(i * omega - 1.0);
        return result;
    }

    public static double[] Gaussian(int length, double sigma)
    {
        double n = (length - 1) / 2.0;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
        {
            // n is the distance from either end to the centre, so a runs from -1/sigma to 1/sigma.
            // Example: length 5 and sigma 0.5 give n = 2, a = -2 at i = 0 and exp(-2), about
            // 0.135, there, with 1 at the centre.
            double a = (i - n) / (sigma * n);
            result[i] = Math.Exp(-0.5 * a * a);
        }
        return result;
    }

    public static double[] Blackman(int length)
    {
        int length1 = length - 1;
        double omega = 2.0 * Math.PI / length1;
        double omega2 = 2.0 * omega;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
        {
            // At i = 0 the terms cancel to 0.42 - 0.5 + 0.08 = 0, and at the centre of an odd
            // length the cosines are -1 and 1, giving 1.
            result[i] = 0.42 -
                (0.5 * Math.Cos(i * omega)) +
                (0.08 * Math.Cos(i * omega2));
        }
        return result;
    }

    public static double[] BlackmanHarris(int length)
    {
        int length1 = length - 1;
        double omega = 2.0 * Math.PI / length1;
        double omega2 = 2.0 * omega;
        double omega3 = 3.0 * omega;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
        {
            // These coefficients nearly cancel at i = 0, leaving about 0.00006 at each end.
            result[i] = 0.35875 +
                (-0.48829 * Math.Cos(i * omega)) +
                (0.14128 * Math.Cos(i * omega2)) +
                (-0.01168 * Math.Cos(i * omega3));
        }
        return result;
    }

    public static double[] Nuttall(int length)
    {
        int length1 = length - 1;
        double omega = 2.0 * Math.PI / length1;
        double omega2 = 2.0 * omega;
        double omega3 = 3.0 * omega;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
        {
            // The positive and the negative coefficients each sum to 0.5, so the end samples
            // cancel to zero up to rounding.
            result[i] = 0.355768 +
                (-0.487396 * Math.Cos(i * omega)) +
                (0.144232 * Math.Cos(i * omega2)) +
                (-0.012604 * Math.Cos(i * omega3));
        }
        return result;
    }

    public static double[] Bartlett(int length)
    {
        int length1 = length - 1;
        double omega = 2.0 / length1;
        double half = length1 / 2.0;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
            result[i] = omega * (half - Math.Abs(i - half));
        return result;
    }

    public static double[] BartlettHann(int length)
    {
        int length1 = length - 1;
        double inverse = 1.0 / length1;
        double omega = 2.0 * Math.PI / length1;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
        {
            // At i = 0 the three terms give 0.62 - 0.24 - 0.38 = 0; at the centre of an odd length
            // the absolute term is 0 and the cosine is -1, giving 1.
            result[i] = 0.62 +
                (-0.48 * Math.Abs(i * inverse - 0.5)) +
                (-0.38 * Math.Cos(i * omega));
        }
        return result;
    }

    public static double[] BlackmanNuttall(int length)
    {
        int length1 = length - 1;
        double omega = 2.0 * Math.PI / length1;
        double omega2 = 2.0 * omega;
        double omega3 = 3.0 * omega;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
        {
            // The end samples are not quite zero: at i = 0 the sum is about 0.0003628.
            result[i] = 0.3635819 +
                (-0.4891775 * Math.Cos(i * omega)) +
                (0.1365995 * Math.Cos(i * omega2)) +
                (-0.0106411 * Math.Cos(i * omega3));
        }
        return result;
    }

    public static double[] FlatTop(int length)
    {
        int length1 = length - 1;
        double omega = 2.0 * Math.PI / length1;
        double omega2 = 2.0 * omega;
        double omega3 = 3.0 * omega;
        double omega4 = 4.0 * omega;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
        {
            // Not scaled to a peak of 1: the ends come to 0.004, and the centre of an odd length
            // reaches 1 + 1.93 + 1.29 + 0.388 + 0.032 = 4.64.
            result[i] = 1.0 +
                (-1.93 * Math.Cos(i * omega)) +
                (1.29 * Math.Cos(i * omega2)) +
                (-0.388 * Math.Cos(i * omega3)) +
                (0.032 * Math.Cos(i * omega4));
        }
        return result;
    }

    public static double[] Rectangular(int length)
    {
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
            result[i] = 1;
        return result;
    }

    public static double[] Triangular(int length)
    {
        double omega = 2.0 / length;
        double L2 = length / 2.0;
        double L05 = (length - 1) / 2.0;
        double[] result = new double[length];
        for (int i = 0; i < result.Length; i++)
        {
            // Divides by length and centres on (length - 1) / 2, so unlike Bartlett the ends stay
            // above zero: length 4 gives 0.25, 0.75, 0.75, 0.25.
            result[i] = omega * (L2 - Math.Abs(i - L05));
        }
        return result;
    }
}
