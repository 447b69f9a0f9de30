/*
 * Integer and floating-point helpers that work on single values, with no shared state except the
 * Log2Table lookup that Log2Floor reads. The arithmetic covers a sign-following modulo beside the
 * plain remainder, parity, power-of-two and perfect-square tests, and bit-smearing to round up to
 * the next power of two. It also has Euclid-based GCD, extended GCD and LCM for long and
 * BigInteger. The list overloads fold the pairwise GCD or LCM across the elements, and the array
 * overloads forward to them.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class NumberMath
{
    /// <summary>
    /// Log2Floor reads this table at an index from 0 to 31, the top five bits of a 32-bit product.
    /// </summary>
    private static readonly int[] Log2Table;

    /// <summary>
    /// Gives a result with the divisor's sign, unlike %, which follows the dividend: for -7 and 3,
    /// -7 % 3 is -1, adding 3 gives 2, and 2 % 3 is 2. The same two-step form repeats in every
    /// Modulo overload.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static double Modulo(double dividend, double divisor)
    {
        double left = dividend;
        double right = divisor;
        return (left % right + right) % divisor;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Modulo(float dividend, float divisor)
    {
        float left = dividend;
        float right = divisor;
        return (left % right + right) % divisor;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Modulo(int dividend, int divisor)
    {
        int left = dividend;
        int right = divisor;
        return (left % right + right) % divisor;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static long Modulo(long dividend, long divisor)
    {
        long left = dividend;
        long right = divisor;
        return (left % right + right) % divisor;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static BigInteger Modulo(BigInteger dividend, BigInteger divisor)
    {
        BigInteger left = dividend;
        BigInteger right = divisor;
        return (left % right + right) % divisor;
    }

    /// <summary>
    /// Plain % whose sign follows the dividend, so -7 and 3 give -1; compare Modulo.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static double Remainder(double dividend, double divisor)
    {
        double left = dividend;
        double right = divisor;
        return left % right;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Remainder(float dividend, float divisor)
    {
        float left = dividend;
        float right = divisor;
        return left % right;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Remainder(int dividend, int divisor)
    {
        int left = dividend;
        int right = divisor;
        return left % right;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static long Remainder(long dividend, long divisor)
    {
        long left = dividend;
        long right = divisor;
        return left % right;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static BigInteger Remainder(BigInteger dividend, BigInteger divisor)
    {
        BigInteger left = dividend;
        BigInteger right = divisor;
        return left % right;
    }

    /// <summary>
    /// Tests bit 0 directly, which also holds for negative two's-complement values: -4 &amp; 1 is
    /// 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsEven(this int value) { int number = value; return (number & 1) == 0; }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsEven(this long value) { long number = value; return (number & 1) == 0; }

    /// <summary>
    /// For a negative odd number such as -3, -3 &amp; 1 is still 1, so the test holds.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsOdd(this int value) { int number = value; return (number & 1) == 1; }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsOdd(this long value) { long number = value; return (number & 1L) == 1L; }

    /// <summary>
    /// A positive power of two has a single set bit, so clearing the lowest set bit with n &amp; (n
    /// - 1) leaves zero: 8 &amp; 7 is 0, while 12 &amp; 11 is 8.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsPowerOfTwo(this int value)
    {
        int number = value;
        // Zero and negatives are excluded first, since 0 & -1 is 0 and would otherwise pass.
        if (number <= 0)
            return false;
        int bits = value, previous = (number - 1);
        return (bits & previous) == 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsPowerOfTwo(this long value)
    {
        long number = value;
        if (number <= 0)
            return false;
        long bits = value, previous = (number - 1);
        return (bits & previous) == 0;
    }

    public static bool IsPerfectSquare(this int value)
    {
        if (value < 0)
            return false;

        // Squares modulo 16 are only 0, 1, 4 or 9, so other low nibbles reject cheaply before the
        // square root: 24 has nibble 8 and fails here.
        int lowNibble = value & 0xF;
        if (lowNibble > 9) return false;

        if (lowNibble == 0 || lowNibble == 1 || lowNibble == 4 || lowNibble == 9)
        {
            // Rounds the floating root to the nearest integer and squares it back, so 25 (nibble
            // 9) gives root 5 and 5 * 5 equals 25.
            int root = (int)System.Math.Floor(System.Math.Sqrt(value) + 0.5);
            return root * root == value;
        }

        return false;
    }

    public static bool IsPerfectSquare(this long value)
    {
        if (value < 0L) return false;
        // Truncating to int keeps the low bits, so the low nibble is the same as that of the long.
        int lowNibble = (int)value & 0xF;
        if (lowNibble > 9) return false;

        if (lowNibble == 0 || lowNibble == 1 || lowNibble == 4 || lowNibble == 9)
        {
            long root = (long)System.Math.Floor(System.Math.Sqrt(value) + 0.5);
            return root * root == value;
        }

        return false;
    }

    /// <summary>
    /// Only exponents 0 through 30 are accepted, so 1 &lt;&lt; exponent stays positive in an int:
    /// 10 gives 1024, and 31 or any negative throws.
    /// </summary>
    public static int PowerOfTwo(this int exponent)
    {
        if (exponent < 0)
            throw new System.ArgumentOutOfRangeException(StringResolver.GetString(-1079724499));

        return exponent < 31 ? 1 << exponent : throw new System.ArgumentOutOfRangeException(StringResolver.GetString(-1079724499));
    }

    /// <summary>
    /// Long version accepts exponents 0 through 62; 63 and above throw, as do negatives.
    /// </summary>
    public static long PowerOfTwo(this long exponent)
    {
        if (exponent < 0)
            throw new System.ArgumentOutOfRangeException(StringResolver.GetString(-1079724510));

        return exponent < 63 ? 1L << (int)exponent : throw new System.ArgumentOutOfRangeException(StringResolver.GetString(-1079724510));
    }

    /// <summary>
    /// The shifts copy the highest set bit into every lower bit, so 5 (101) becomes 7 (111). The
    /// smeared value is then multiplied by a constant, and its top five bits select a Log2Table
    /// entry.
    /// </summary>
    public static int Log2Floor(this int value)
    {
        value |= value >> 1;
        value |= value >> 2;
        value |= value >> 4;
        value |= value >> 8;
        value |= value >> 16;

        return Log2Table[(uint)(value * 0x07C4ACDDu) >> 27];
    }

    /// <summary>
    /// Rounds up to a power of two, and a power of two maps to itself. For 5, decrementing gives 4,
    /// smearing gives 7 and adding one gives 8; for 8, the steps give 7, 7 and 8.
    /// </summary>
    public static int NextPowerOfTwo(this int value)
    {
        // MinValue is handled first because decrementing it would wrap to MaxValue; other
        // non-positive inputs reach 0 anyway, since the arithmetic shifts turn them into -1.
        if (value == int.MinValue)
            return 0;

        // Anything above 2^30 has no power of two that fits in a positive int.
        if (value > (1 << 30))
            throw new System.ArgumentOutOfRangeException(StringResolver.GetString(-1079724489));

        value--;
        value |= value >> 1;
        value |= value >> 2;
        value |= value >> 4;
        value |= value >> 8;
        value |= value >> 16;
        return value + 1;
    }

    public static long NextPowerOfTwo(this long value)
    {
        if (value == long.MinValue)
            return 0;

        // Above 2^62 no power of two fits in a positive long; the extra shift by 32 below covers
        // the upper half.
        if (value > (1L << 62))
            throw new System.ArgumentOutOfRangeException(StringResolver.GetString(-1079724596));

        value--;
        value |= value >> 1;
        value |= value >> 2;
        value |= value >> 4;
        value |= value >> 8;
        value |= value >> 16;
        value |= value >> 32;
        return value + 1;
    }

    /// <summary>
    /// Euclid's algorithm, with the absolute value taken at the end because % keeps the dividend's
    /// sign. For 12 and -18 the pairs run (-18, 12), (12, -6), (-6, 0), giving 6; 0 and 0 give 0.
    /// </summary>
    public static long Gcd(long a, long b)
    {
        while (b != 0)
        {
            long remainder = a % b;
            a = b;
            b = remainder;
        }

        return System.Math.Abs(a);
    }

    public static long Gcd(System.Collections.Generic.IList<long> values)
    {
        if (values == null) throw new System.ArgumentNullException(StringResolver.GetString(-1079724607));
        // An empty list gives 0, the identity for GCD.
        if (values.Count == 0) return 0;

        long result = System.Math.Abs(values[0]);
        // The fold stops early once the running GCD reaches 1, since no further element can lower
        // it.
        for (int index = 1; index < values.Count && result != 1; result = Gcd(result, values[index]), index++) ;
        return result;
    }

    public static long Gcd(long[] values) => Gcd((System.Collections.Generic.IList<long>)values);

    /// <summary>
    /// Returns g = gcd(a, b) with a*x + b*y = g, tracking the coefficient pairs alongside Euclid's
    /// remainders. For 240 and 46 it yields g 2, x -9, y 47.
    /// </summary>
    public static long ExtendedGcd(long a, long b, out long x, out long y)
    {
        long previousX = 1, previousY = 0, currentX = 0, currentY = 1;
        while (b != 0)
        {
            long remainder /* remainder */, quotient /* quotient */ = System.Math.DivRem(a, b, out remainder);
            a = b;
            b = remainder;
            long tempX = currentX;
            currentX = previousX - quotient * currentX;
            previousX = tempX;
            long tempY = currentY;
            currentY = previousY - quotient * currentY;
            previousY = tempY;
        }

        // If the last nonzero remainder is negative, negating it together with both coefficients
        // keeps the equation true and the result non-negative.
        if (a >= 0)
        {
            x = previousX;
            y = previousY;
            return a;
        }
        x = -previousX;
        y = -previousY;
        return -a;
    }

    /// <summary>
    /// Any zero operand gives 0. Dividing by the GCD before multiplying keeps the intermediate
    /// smaller: 4 and 6 give 4 / 2 * 6 = 12.
    /// </summary>
    public static long Lcm(long a, long b)
    {
        long first = a;
        if (first == 0 || b == 0)
            return 0;

        long numerator = a, gcd = Gcd(a, b);
        return System.Math.Abs(numerator / gcd * b);
    }

    public static long Lcm(System.Collections.Generic.IList<long> values)
    {
        if (values == null) throw new System.ArgumentNullException(StringResolver.GetString(-1079724586));
        // An empty list gives 1, the identity for LCM, unlike the empty-list GCD; any zero element
        // makes every later result 0.
        if (values.Count == 0) return 1;

        long result = System.Math.Abs(values[0]);
        for (int index = 1; index < values.Count; index++)
        {
            result = Lcm(result, values[index]);
        }
        return result;
    }

    public static long Lcm(long[] values) => Lcm((System.Collections.Generic.IList<long>)values);

    /// <summary>
    /// Delegates to the library routine, which returns a non-negative result.
    /// </summary>
    public static BigInteger Gcd(BigInteger a, BigInteger b) => BigInteger.GreatestCommonDivisor(a, b);

    public static BigInteger Gcd(System.Collections.Generic.IList<BigInteger> values)
    {
        if (values == null) throw new System.ArgumentNullException(StringResolver.GetString(-1079724565));
        if (values.Count == 0) return 0;

        BigInteger result = BigInteger.Abs(values[0]);
        // Same early-exit fold as the long list overload.
        for (int index = 1; index < values.Count && result != 1; result = Gcd(result, values[index]), index++) ;
        return result;
    }

    public static BigInteger Gcd(BigInteger[] values) => Gcd((System.Collections.Generic.IList<BigInteger>)values);

    /// <summary>
    /// Same coefficient tracking as the long ExtendedGcd, without fixed-width overflow.
    /// </summary>
    public static BigInteger ExtendedGcd(BigInteger a, BigInteger b, out BigInteger x, out BigInteger y)
    {
        BigInteger previousX = 1, previousY = 0, currentX = 0, currentY = 1;
        while (!b.IsZero)
        {
            BigInteger remainder /* remainder */, quotient /* quotient */ = BigInteger.DivRem(a, b, out remainder);
            a = b;
            b = remainder;
            BigInteger tempX = currentX;
            currentX = previousX - quotient * currentX;
            previousX = tempX;
            BigInteger tempY = currentY;
            currentY = previousY - quotient * currentY;
            previousY = tempY;
        }

        if (a >= BigInteger.Zero)
        {
            x = previousX;
            y = previousY;
            return a;
        }
        x = -previousX;
        y = -previousY;
        return -a;
    }

    /// <summary>
    /// Mirrors the long Lcm, with zero returning zero and division by the GCD before the multiply.
    /// </summary>
    public static BigInteger Lcm(BigInteger a, BigInteger b)
    {
        if (a.IsZero || b.IsZero)
            return BigInteger.Zero;

        BigInteger numerator = a;
        return BigInteger.Abs(numerator / BigInteger.GreatestCommonDivisor(a, b) * b);
    }

    public static BigInteger Lcm(System.Collections.Generic.IList<BigInteger> values)
    {
        if (values == null) throw new System.ArgumentNullException(StringResolver.GetString(-1079724576));
        // Empty input gives 1, matching the long list overload.
        if (values.Count == 0) return 1;

        BigInteger result = BigInteger.Abs(values[0]);
        for (int index = 1; index < values.Count; index++)
        {
            result = Lcm(result, values[index]);
        }
        return result;
    }

    public static BigInteger Lcm(BigInteger[] values) => Lcm(values as System.Collections.Generic.IList<BigInteger>);
}
