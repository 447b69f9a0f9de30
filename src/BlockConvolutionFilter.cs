/*
 * Filters a sample stream through an FIR kernel using overlap-save FFT convolution. The kernel is
 * zero-padded to a power-of-two FFT length and transformed once. Scale collects input one sample
 * at a time, and each block of GetValidLength() new samples is transformed, multiplied by the
 * kernel spectrum and inverse-transformed. The last _coefficients.Length - 1 inputs of each block
 * are kept in _save and placed ahead of the next block. Execute runs a whole series through Scale,
 * adding leading and trailing samples so the result has input length plus kernel length minus one
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

sealed class BlockConvolutionFilter : IChainTransformer, IScalable
{
    private readonly float[] _coefficients;
    private readonly int _fftLength;
    private readonly RealFft _fft;

    /// <summary>
    /// Count of new samples written into the current block, running from 0 up to GetValidLength().
    /// </summary>
    private int _toProcessI;
    /// <summary>
    /// Next index of _outputReal that Scale returns; it restarts at _coefficients.Length - 1
    /// because earlier outputs carry circular wrap-around.
    /// </summary>
    private int _buffPosition;

    private readonly float[] _kernelReal;
    private readonly float[] _kernelImaginary;

    private readonly float[] _blockReal;
    private readonly float[] _blockImaginary;

    private readonly float[] _outputReal;
    private readonly float[] _outputImaginary;

    private readonly float[] _save;

    public BlockConvolutionFilter(IEnumerable<float> coefficients, int blocklength)
    {
        _coefficients = coefficients.ToArray();
        _fftLength = MathUtil.RoundUpToNextPowerOfTwo(blocklength);
        Guard.NotGreaterThan(_coefficients.Length, _fftLength, StringResolver.GetString(-1079719006), StringResolver.GetString(-1079719090));

        _fft = new RealFft(_fftLength);
        _kernelReal = ArrayCopier.Pad(_coefficients, _fftLength);
        _kernelImaginary = new float[_fftLength];
        _outputReal = new float[_fftLength];
        _outputImaginary = new float[_fftLength];
        _blockReal = new float[_fftLength];
        _blockImaginary = new float[_fftLength];
        _save = new float[_coefficients.Length - 1];

        _fft.Forward(_kernelReal, _kernelReal, _kernelImaginary);
        Reset();
    }

    /// <summary>
    /// Number of new samples each block takes. For example, 5 coefficients and an FFT length of 128
    /// give 124, with 4 carried over in _save.
    /// </summary>
    public int GetValidLength() => _fftLength - _coefficients.Length + 1;

    public static BlockConvolutionFilter Create(FirFilter filter, int blocklength)
    {
        blocklength = MathUtil.RoundUpToNextPowerOfTwo(blocklength);
        return new BlockConvolutionFilter(filter.GetCoefficients(), blocklength);
    }

    public void UpdateKernel(float[] coefficients)
    {
        // A kernel of a different length is ignored without error, since _save and the valid
        // length depend on that length. History is kept, so the new kernel applies from the next
        // processed block.
        if (coefficients.Length != _coefficients.Length) return;
        // _kernelReal still holds the old spectrum, so it is zeroed before the new coefficients
        // are padded in.
        Array.Clear(_kernelReal, 0, _fftLength);
        ArrayCopier.Copy(coefficients, _coefficients, coefficients.Length, 0, 0);
        ArrayCopier.Copy(coefficients, _kernelReal, coefficients.Length, 0, 0);
        _fft.Forward(_kernelReal, _kernelReal, _kernelImaginary);
    }

    public float Scale(float value)
    {
        // New samples go after the slots reserved for carried-over history. Each returned value
        // comes from the previous block, so after Reset the output trails the input by
        // GetValidLength() - 1 samples, starting with zeros.
        var end = _toProcessI + _coefficients.Length - 1;
        _blockReal[end] = value;

        ++_toProcessI;
        if (_toProcessI == GetValidLength()) ProcessBlock();
        return _outputReal[_buffPosition++];
    }

    protected void ProcessBlock()
    {
        var length = _coefficients.Length;
        var end = _fftLength / 2;

        // Copy the overlap values to the beginning so they can be convolved
        ArrayCopier.Copy(_save, _blockReal, length - 1, 0, 0);
        // The new history is taken after the old one is written, from the last slots,
        // GetValidLength() up to _fftLength.
        ArrayCopier.Copy(_blockReal, _save, length - 1, GetValidLength(), 0);

        _fft.Forward(_blockReal, _blockReal, _blockImaginary);

        // Only bins 0 through _fftLength / 2, the half spectrum of a real signal, are multiplied.
        // Each is a complex product of the block and kernel spectra, normalised by _fftLength.
        for (var i = 0; i <= end; i++)
        {
            _outputReal[i] = ((_blockReal[i] * _kernelReal[i]) - (_blockImaginary[i] * _kernelImaginary[i])) / _fftLength;
            _outputImaginary[i] = ((_blockReal[i] * _kernelImaginary[i]) + (_blockImaginary[i] * _kernelReal[i])) / _fftLength;
        }
        _fft.Inverse(_outputReal, _outputImaginary, _outputReal);

        // The first L-1 inverse outputs mix in wrapped-around samples, so reading starts past
        // them.
        _buffPosition = length - 1;
        _toProcessI = 0;
    }

    public DataSeries Execute(DataSeries ch, ApplyMode options = default)
    {
        // The first GetValidLength() - 1 calls only cover the latency, so their outputs are
        // dropped; short inputs are padded with zeros to reach that count.
        var limit = Math.Min(GetValidLength() - 1, ch.GetLength());
        var pos = 0;
        var outpos = 0;
        for (; pos < limit                       ; pos++) Scale(ch[pos]  );
        for (; pos < GetValidLength() - 1        ; pos++) Scale(0);
        var output = new float[ch.GetLength() + _coefficients.Length - 1];
        for (; pos < ch.GetLength()              ; pos++) output[outpos++] = Scale(ch[pos]);
        var lastT = limit + _coefficients.Length - 1;
        // Trailing zeros push out the held-back samples. For example, with input 10, kernel 5 and
        // FFT 128, limit is 10, the priming loop adds 113 zeros, and 14 zero calls fill all 14
        // output slots.
        for (pos = 0; pos < lastT                ; pos++) output[outpos++] = Scale(0);
        return new DataSeries(ch.GetDimension(), output, false);
    }

    public void Reset()
    {
        _toProcessI = 0;
        _buffPosition = _coefficients.Length - 1;
        Array.Clear(_save, 0, _save.Length);
        Array.Clear(_blockReal, 0, _blockReal.Length);
        Array.Clear(_blockImaginary, 0, _blockImaginary.Length);
        Array.Clear(_outputReal, 0, _outputReal.Length);
        Array.Clear(_outputImaginary, 0, _outputImaginary.Length);
    }
}
