/*
 * Convolves and deconvolves complex sequences stored as separate real and imaginary arrays.
 * Convolve zero-pads both inputs to a shared transform length, multiplies their Fourier spectra,
 * inverts, divides by the length and cuts to the linear result length. ConvolveReversed reverses
 * its second input and delegates to Convolve. Deconvolve first tries exact polynomial division and
 * switches to spectral division only when the remainder is not negligible.
 */
using System;
using System.Linq;
using System.Numerics;

/// <summary>
/// Convolution and deconvolution of complex sequences by means of the Fourier transform.
/// </summary>
internal sealed class SequenceConvolver
{
    public ComplexVector Convolve(ComplexVector first, ComplexVector second, int transformLength)
    {
        // A linear convolution of m and n points has m + n − 1 points; for example 3 and 4 give 6,
        // and a transformLength of 0 then selects 8.
        int resultLength = first.Count() + second.Count() - 1;
        if (transformLength == 0)
        {
            transformLength = MathUtil.NextPowerOfTwo(resultLength);
        }
        FourierTransform transform = new FourierTransform(transformLength);
        first = ComplexOps.Pad(first, transformLength);
        second = ComplexOps.Pad(second, transformLength);
        // Forward is applied to the padded component arrays, which Multiply then reads as spectra.
        transform.Forward(first.GetReal(), first.GetImaginary());
        transform.Forward(second.GetReal(), second.GetImaginary());
        ComplexVector product = ComplexOps.Multiply(first, second);
        transform.Inverse(product.GetReal(), product.GetImaginary());
        // Every inverse output value is divided by transformLength.
        for (int i = 0; i < product.Count(); i++)
        {
            product.GetReal()[i] /= transformLength;
            product.GetImaginary()[i] /= transformLength;
        }
        // Truncate drops the zero-padded tail beyond resultLength.
        return ComplexOps.Truncate(new ComplexVector(first.GetSize(), product.GetReal(), product.GetImaginary(), false), resultLength);
    }

    public ComplexVector ConvolveReversed(ComplexVector first, ComplexVector second, int transformLength)
    {
        // Only the element order is reversed; imaginary parts keep their sign, so no conjugation
        // takes place.
        ComplexVector reversed = new ComplexVector(second.GetSize(), second.GetReal().Reverse(), second.GetImaginary().Reverse());
        return Convolve(first, reversed, transformLength);
    }

    public ComplexVector Deconvolve(ComplexVector signal, ComplexVector kernel, int transformLength)
    {
        Complex[] numerator = signal.GetReal().Zip(signal.GetImaginary(), (re, im) => new Complex(re, im)).ToArray();
        Complex[] denominator = kernel.GetReal().Zip(kernel.GetImaginary(), (re, im) => new Complex(re, im)).ToArray();
        Complex[][] division = MathUtil.DividePolynomial(numerator, denominator);
        Complex[] quotient = division[0];
        Complex[] remainder = division[1];

        // The quotient counts as exact only if both parts of every remainder coefficient are below
        // 1e-10 in magnitude; an empty remainder also passes.
        if (remainder.All(c => Math.Abs(c.Real) < 1e-10) && remainder.All(c => Math.Abs(c.Imaginary) < 1e-10))
        {
            return new ComplexVector(signal.GetSize(), quotient.Select(c => c.Real), quotient.Select(c => c.Imaginary));
        }

        // A signal of 8 points and a kernel of 3 give 6 output points; with transformLength 0 the
        // size is the next power of two of the signal length, here 8.
        int resultLength = signal.Count() - kernel.Count() + 1;
        if (transformLength == 0)
        {
            transformLength = MathUtil.NextPowerOfTwo(signal.Count());
        }
        FourierTransform transform = new FourierTransform(transformLength);
        signal = ComplexOps.Pad(signal, transformLength);
        kernel = ComplexOps.Pad(kernel, transformLength);
        transform.Forward(signal.GetReal(), signal.GetImaginary());
        transform.Forward(kernel.GetReal(), kernel.GetImaginary());
        // Adding 1e-10 to every real and imaginary spectral component of both inputs keeps a zero
        // kernel bin from causing a division by exactly zero.
        for (int i = 0; i < transformLength; i++)
        {
            signal.GetReal()[i] += 1e-10;
            signal.GetImaginary()[i] += 1e-10;
            kernel.GetReal()[i] += 1e-10;
            kernel.GetImaginary()[i] += 1e-10;
        }
        ComplexVector spectrum = ComplexOps.Divide(signal, kernel);
        transform.Inverse(spectrum.GetReal(), spectrum.GetImaginary());
        for (int i = 0; i < spectrum.Count(); i++)
        {
            spectrum.GetReal()[i] /= transformLength;
            spectrum.GetImaginary()[i] /= transformLength;
        }
        // ArrayCopier.Copy takes resultLength values from the scaled inverse to build the returned
        // vector.
        return new ComplexVector(signal.GetSize(), ArrayCopier.Copy(spectrum.GetReal(), resultLength, 0, 0), ArrayCopier.Copy(spectrum.GetImaginary(), resultLength, 0, 0), false);
    }
}
