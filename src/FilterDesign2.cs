using System;
using System.Numerics;

internal static class FilterDesign2
{
    public static Complex[] ComputeChebyshevPoles(int order, double reflc)
    {
        Complex[] polsv;
        int i;
        var epsilon = Math.Sqrt(Math.Pow(10, reflc / 10) - 1);

        var vi = MathUtil.Asinh(1 / epsilon) / order;
        var f_shinh_vo = Math.Sinh(vi);
        var f_chinh_vo = Math.Cosh(vi);

        polsv = new Complex[order];

        for (i = 0; i < order; i++)
        {
            // Odd multiples of pi over twice the order; order 2 gives pi/4 and 3pi/4, which yield
            // a conjugate pair.
            var a = System.Math.PI * (2 * i + 1) / (2 * order);
            var f_cos_a = Math.Cos(a);
            var f_sin_a = Math.Sin(a);
            var f_re = -f_shinh_vo * f_sin_a;
            var f_im = f_chinh_vo * f_cos_a;

            polsv[i] = new Complex(f_re, f_im);
        }

        return polsv;
    }
}
