/*
 * Static numeric helpers for signal and polynomial work: normalized sinc, a Bessel I0 series,
 * phase wrapping and unwrapping, linear interpolation, quickselect, a bilinear mapping of complex
 * points, and polynomial evaluation, multiplication, division and root finding. The methods stand
 * alone except that FindRoots calls EvaluatePolynomial and same, and BinomialCoefficient calls
 * Factorial. Some fill caller-supplied arrays or change their inputs in place, while UnwrapPhase,
 * WrapPhase, Convolve and DividePolynomial return new arrays.
 */
using System;
using System.Numerics;

static class MathUtil
{
    public static double Sinc(double x)
    {
        // At zero the formula is 0/0, so its limit 1 is returned; otherwise Sinc(0.5) =
        // sin(π/2)/(π/2) ≈ 0.6366.
        if (Math.Abs(x) <= 1E-20)
        {
            return 1;
        }

        return Math.Sin(Math.PI * x) / (Math.PI * x);
    }

    public static int NextPowerOfTwo(int x)
    {
        // Rounds the base-2 logarithm up: x = 5 gives log2 ≈ 2.32, ceiling 3, result 8, while 8
        // itself stays 8.
        int powerOfTwo = (int)Math.Pow(2, Math.Ceiling(Math.Log(x, 2)));
        return powerOfTwo;
    }

    public static int GreatestCommonDivisor(int x, int y)
    {
        // Euclid's algorithm: (12, 18) becomes (18, 12), then (12, 6), then (6, 0), returning 6.
        while (y != 0)
        {
            int temp = x;
            int temp2 = y;
            x = y;
            y = temp % temp2;
        }

        return x;
    }

    public static double PositiveModulo(double x, double y)
    {
        double x1 = x;

        // C#'s % keeps the sign of the dividend, so adding y and taking % again lands in [0, y)
        // for positive y: x = -1, y = 3 gives (-1 + 3) % 3 = 2.
        double res = (x1 % y + y) % y;

        return res;
    }


    // Inverse hyperbolic sine function
    public static double Asinh(double x)
    {
        var rval = Math.Log(x + Math.Sqrt(x * x + 1));
        return rval;
    }

    // Calculates the factorial
    public static double Factorial(int n)
    {
        double retVal = 1.0;

        // n of 1 or less skips the loop and returns 1; the product is kept as a double rather than
        // an int.
        for(int i=2; i <=n; i++)
        {
            retVal = retVal * i;
        }

        return retVal;
    }

    // Calculates fraction n!/((n-k)!*k!)
    public static double BinomialCoefficient(int k, int n)
    {
        // For n = 5, k = 2 this is 120 / (6 × 2) = 10.
        var newN = Factorial(n);
        var newN_k = Factorial(n - k);
        var newK = Factorial(k);

        return ( newN / (newN_k * newK));
    }

    public static void Difference(float[] input, float[] output)
    {
        // Each later element is the step from its predecessor, so {1, 4, 9} gives {1, 3, 5};
        // output must be at least as long as input.
        output[0] = input[0];
        for (int i = 1; i < input.Length; i++)
        {
            output[i] = input[i] - input[i - 1];
        }
    }

    public static void Interpolate(float[] x, float[] y, float[] xq, float[] yq)
    {
        int index0 = 0;
        int index1 = 1;

        for (int index = 0; index < xq.Length; index++)
        {
            // The bracketing pair only moves forward, so one pass is correct when x and xq are
            // both ascending; queries beyond either end use the end segment and extrapolate. For x
            // = {0, 2}, y = {0, 4}, xq = 1 gives 0 + 4 × 1 / 2 = 2.
            while (xq[index] > x[index1] && index1 < x.Length - 1)
            {
                index1++;
                index0++;
            }

            yq[index] = y[index0] + (y[index1] - y[index0]) * (xq[index] - x[index0]) / (x[index1] - x[index0]);
        }
    }

    public static void BilinearTransform(double[] inReal, double[] inImag)
    {
        for (int index = 0; index < inReal.Length; index++)
        {
            // Maps each point z to (1 + z)/(1 - z), with denom = |1 - z|² taken before inReal is
            // overwritten; z = 0.5 gives 0.75 / 0.25 = 3.
            double denom = ((1 - inReal[index]) * (1 - inReal[index]) + inImag[index] * inImag[index]);
            inReal[index] = (1 - inReal[index] * inReal[index] - inImag[index] * inImag[index]) / denom;
            inImag[index] = 2 * inImag[index] / denom;
        }
    }

    public static double[] UnwrapPhase(double[] x, double cutoff)
    {
        double[] y = (double[])x.Clone();
        double cum_sum = 0;

        // A step between neighbours larger than cutoff counts as a wrap, and ±2·cutoff is added to
        // every later sample: with cutoff π, {3, -3} steps by -6, so the second value becomes -3 +
        // 2π ≈ 3.28.
        for (int j = 1; j < x.Length; j++)
        {
            double m = x[j] - x[j - 1];
            if (m > cutoff)
            {
                cum_sum -= 2 * cutoff;
            }
            else if (m < -cutoff)
            {
                cum_sum += 2 * cutoff;
            }

            y[j] = x[j] + cum_sum;
        }

        return y;
    }
    public static double[] WrapPhase(double[] x, double cutoff)
    {
        double[] y = (double[])x.Clone();
        for (int j = 0; j < x.Length; j++)
        {
            // % keeps the sign of x, then values outside [-cutoff, cutoff] are shifted by one
            // period 2·cutoff: with cutoff π, x = 4 gives 4 - 2π ≈ -2.28.
            double m = x[j] % (cutoff*2);
            if (m > cutoff)
            {
                m -= cutoff * 2;
            }
            else if (m < -cutoff)
            {
                m += cutoff * 2;
            }
            y[j] = m;
        }

        return y;
    }



    // Partitions arr between l and r until the element at position k is in place
    // Returns the kth smallest element of arr
    public static float QuickSelect(float[] arr, int k, int l, int r)
    {
        // Lomuto partition with arr[r] as pivot; after each pass the pivot sits at index p and the
        // range narrows to the side holding k. k is an absolute index inside [l, r], and arr is
        // reordered in place.
        while (true)
        {
            float pivot = arr[r];
            int p = l - 1;

            for (int i = l; i < r; i++)
            {
                if (arr[i] <= pivot)
                {
                    ++p;

                    float temp2 = arr[i];
                    arr[i] = arr[p];
                    arr[p] = temp2;
                }
            }

            ++p;

            float temp = arr[r];
            arr[r] = arr[p];
            arr[p] = temp;

            if (p == k)
            {
                return (arr[p]);
            }
            else if (k < p)
            {
                r = p - 1;
            }
            else
            {
                l = p + 1;
            }
        }
    }

    public static double BesselI0(double x)
    {
        double ret = 1;
        double sum = 1;
        int n = 1;
        // Sums I0(x) = Σ (x/2)^(2n) / (n!)², each term being the previous one times x²/(4n²), and
        // stops once a term is 1E-20 or less.
        while (Math.Abs(sum) > 1E-20)
        {
            double prod_bit =  (sum*x*x)/((4*n)*(n));
            ret = ret + prod_bit;
            sum = prod_bit;
            n = n + 1;
        }

        return ret;
    }

    // Calculate the roots using the Durand-Kerner Method
    // We assume a leading coefficient of 1
    public static Complex[] FindRoots(double[] coef, int maxItr)
    {
        // There has to be at least two coefficients
        if (coef.Length <= 1)
        {
            return null;
        }

        Complex[] last;
        Complex[] retVal;
        int polyOrder = 0;
        Complex leadCoef = Complex.One;

        // Deg of poly = number of coefficients - 1
        polyOrder = coef.Length - 1;

        // Initial guesses
        retVal = new Complex[polyOrder];

        last = new Complex[polyOrder];

        // Initial guesses
        Complex firstVal = new Complex(0.4, 0.9);

        // Starting guesses are successive powers of 0.4 + 0.9i, beginning at 1, which keeps them
        // distinct so the first denominators are not zero.
        retVal[0] = leadCoef;
        for (int i = 1; i < retVal.Length; ++i)
        {
            retVal[i] = retVal[i - 1] * firstVal;
        }

        while (true)
        {
            for (int i = 0; i < polyOrder; i++)
            {
                // Weierstrass step: each estimate moves by p(z_i) divided by the product of its
                // differences from every other current estimate.
                Complex denom = leadCoef;
                for (int j = 0; j < polyOrder; j++)
                    if (i != j) denom = (retVal[i] - retVal[j]) * denom;
                last[i] = retVal[i] - EvaluatePolynomial(coef, retVal[i]) / denom;
            }
            // Stops after maxItr + 1 updates, or earlier once no estimate moved more than 1E-16;
            // last holds the newest estimates either way.
            if (maxItr-- <= 0 || same(retVal, last, 1E-16)) break;
            Array.Copy(last, retVal, last.Length);
        }

        return last;
    }

    private static bool same(Complex[] one, Complex[] two, double tol)
    {
        for (int i = 0; i < one.Length; ++i)
        {
            if (Complex.Abs(one[i] - two[i]) > tol)
            {
                return false;
            }
        }

        return true;
    }


    // Uses Horner's Method
    public static Complex EvaluatePolynomial(double[] coef, Complex x)
    {
        // Coefficients run from the highest power down: {1, -3, 2} at x = 1 gives (1·1 - 3)·1 + 2
        // = 0.
        Complex ret = new Complex(coef[0], 0);

        for (int i = 1; i < coef.Length; ++i)
        {
            ret *= x;
            ret += coef[i];
        }

        return ret;
    }

 
    public static Complex[] Convolve(Complex[] poly1, Complex[] poly2)
    {
        // Coefficient i of poly1 times coefficient j of poly2 adds into index i + j, so {1, 1} and
        // {1, -1} give {1, 0, -1}.
        var newCoef = new Complex[poly1.Length + poly2.Length - 1];

        for (int i = 0; i < poly1.Length; i++)
        {
            for (int j = 0; j < poly2.Length; j++)
            {
                newCoef[i + j] += poly1[i] * poly2[j];
            }
        }

        return newCoef;
    }

    // Implementation of as simple polynomial division
    public static Complex[][] DividePolynomial(Complex[] longdiv, Complex[] divisor)
    {
        // Working on a clone leaves the caller's array unchanged during the in-place synthetic
        // division.
        longdiv = (Complex[])longdiv.Clone();

        // Highest power first, each step turns longdiv[i] into the next quotient coefficient and
        // subtracts that multiple of the divisor from the following terms, skipping near-zero
        // coefficients. {1, -3, 2} divided by {1, -1} gives quotient {1, -2} and remainder {0}.
        for (int i = 0; i < longdiv.Length - divisor.Length + 1; i++)
        {
            longdiv[i] = longdiv[i] / divisor[0];

            Complex zp1 = longdiv[i];

            if (Math.Abs(zp1.Real) > 1E-10 || Math.Abs(zp1.Imaginary) > 1E-10)
            {
                for (int recurIndex = 1; recurIndex < divisor.Length; ++recurIndex)
                    longdiv[i + recurIndex] += -divisor[recurIndex] * zp1;
            }

        }

        // The first trimmed entries are the quotient, and the remaining divisor.Length - 1 entries
        // are the remainder.
        var trimmed = longdiv.Length - divisor.Length + 1;

        Complex[] remainder = new Complex[longdiv.Length - trimmed];
        Complex[] quotient = new Complex[trimmed];

        Array.Copy(longdiv, 0, quotient, 0, trimmed);
        Array.Copy(longdiv, trimmed, remainder, 0, longdiv.Length - trimmed);

        return new Complex[][] { quotient, remainder };
    }
}
