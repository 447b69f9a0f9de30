/*
 * Computes linear convolution and correlation of real signals by multiplying their spectra.
 * Reusable work buffers, all sized to one power of two, are shared by every call. The DataSeries
 * overloads grow these buffers when needed and trim the result. The array overloads use the
 * buffers as they are.
 */
using System;
using System.Linq;

internal sealed class FftConvolver
{
    /// <summary>
    /// Holds the transform length. It is 0 until Initialize runs, and it only ever grows.
    /// </summary>
    private int _size;
    private RealFft _fft;
    private float[] _realA;
    private float[] _imagA;
    private float[] _realB;
    private float[] _imagB;

    public FftConvolver(int size = 0)
    {
        if (size > 0)
        {
            Initialize(size);
        }
    }

    private void Initialize(int size)
    {
        _size = size;
        _fft = new RealFft(_size);
        _realA = new float[_size];
        _imagA = new float[_size];
        _realB = new float[_size];
        _imagB = new float[_size];
    }

    public DataSeries Convolve(DataSeries signal, DataSeries kernel)
    {
        int outputLength = signal.GetLength() + kernel.GetLength() - 1;
        if (_fft == null || _size < outputLength)
        {
            // Size grows when a call needs more room; e.g. lengths 5 and 4 give 8 output points, rounded
            // to a power of two, 8.
            Initialize(MathUtil.NextPowerOfTwo(outputLength));
        }

        var output = new float[_size];
        // The padded output holds _size points, and only the first outputLength of them are kept
        // after trimming.
        Convolve(signal.GetValues(), kernel.GetValues(), output);
        return SignalTrimmer.Trim(new DataSeries(signal.GetDimension(), output, false), outputLength);
    }

    /// <summary>
    /// This needs buffers already set up, by the constructor with a positive size or by an earlier
    /// DataSeries call. The inputs must fit within _size.
    /// </summary>
    public void Convolve(float[] signal, float[] kernel, float[] output)
    {
        // Zero padding up to _size keeps the circular convolution from wrapping, as long as _size
        // is at least the sum of both lengths minus one.
        Array.Clear(_realA, 0, _size);
        Array.Clear(_realB, 0, _size);
        ArrayCopier.Copy(signal, _realA, signal.Length, 0, 0);
        ArrayCopier.Copy(kernel, _realB, kernel.Length, 0, 0);
        _fft.Forward(_realA, _realA, _imagA);
        _fft.Forward(_realB, _realB, _imagB);

        // A real FFT keeps only bins 0 to _size/2, so the complex product is formed over just that
        // half.
        for (int i = 0; i <= _size / 2; i++)
        {
            float real = _realA[i] * _realB[i] - _imagA[i] * _imagB[i];
            float imag = _realA[i] * _imagB[i] + _imagA[i] * _realB[i];
            // The 1/_size scaling of the inverse transform is folded in here.
            _realA[i] = real / _size;
            _imagA[i] = imag / _size;
        }

        _fft.Inverse(_realA, _imagA, output);
    }

    public DataSeries Correlate(DataSeries signal, DataSeries kernel)
    {
        var reversed = new DataSeries(kernel.GetDimension(), Enumerable.Reverse(kernel.GetValues()));
        return Convolve(signal, reversed);
    }

    public void Correlate(float[] signal, float[] kernel, float[] output)
    {
        // Reverses the caller's kernel in place, so the change is still there after the call. For
        // [1,2,3] the loop runs 3/2 = 1 time, swaps index 0 with index 2, and leaves [3,2,1].
        int last = kernel.Length - 1;
        int i = 0;
        while (i < kernel.Length / 2)
        {
            float temp = kernel[i];
            kernel[i] = kernel[last - i];
            kernel[last - i] = temp;
            i++;
        }

        Convolve(signal, kernel, output);
    }
}
