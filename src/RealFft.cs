using System;
using NWaves.Utils;

/// <summary>
/// Real-input FFT of a fixed length, computed through a complex FFT of half that length.
/// </summary>
internal sealed class RealFft : IVersioned
{
    /// <summary>
    /// Half the transform length; every work array and the complex FFT run at this size, so an N of
    /// 8 gives n = 4.
    /// </summary>
    private readonly int n;
    private readonly float[] cos1;
    private readonly float[] sin1;
    private readonly float[] mulr1;
    private readonly float[] muli1;
    private readonly float[] mulr2;
    private readonly float[] muli2;
    private readonly float[] re2;
    private readonly float[] im2;
    private readonly float[] ren;
    private readonly float[] imn;

    /// <summary>
    /// N should be a power of two: cos1/sin1 get floor(log2(N/2)) slots, and the butterfly stages
    /// assume that many halvings.
    /// </summary>
    public RealFft(int N)
    {
        Guard.AgainstNotPowerOfTwo(N, StringResolver.GetString(-1079718225));

        // The real signal of N samples is handled as N/2 complex samples, even samples as real
        // parts and odd ones as imaginary parts.
        this.n = N / 2;

        this.ren = new float[this.n];
        this.imn = new float[this.n];
        // One extra slot holds the Nyquist bin, which Forward writes at index n.
        this.re2 = new float[this.n + 1];
        this.im2 = new float[this.n + 1];

        // precompute loop variables
        int lcount = (int)Math.Log(this.n, 2);
        this.cos1 = new float[lcount];
        this.sin1 = new float[lcount];

        // Entry j holds the twiddle step for angle 2*pi*2^j/n; the forward stage q reads entry q
        // while its span k halves from n, so for n = 8 the stages use k = 1, 2, 4.
        var k = 1;
        var j = 0;
        while (k < this.n)
        {
            this.cos1[j] = (float)Math.Cos(2 * Math.PI * k / this.n);
            this.sin1[j] = (float)Math.Sin(2 * Math.PI * k / this.n);
            k *= 2;
            j++;
        }

        // precompute post and pre multiplication factors
        this.mulr1 = new float[this.n];
        this.muli1 = new float[this.n];
        this.mulr2 = new float[this.n];
        this.muli2 = new float[this.n];

        // Angle step pi/n splits the half-length spectrum back into the real spectrum; at i = 0
        // the factors are mulr1 = mulr2 = 0.5, muli1 = -0.5 and muli2 = 0.5.
        double scale = Math.PI / this.n;

        for (var i = 0; i < this.n; i++)
        {
            this.muli1[i] = (float)(-0.5 * Math.Cos(scale * i));
            this.mulr1[i] = (float)(+0.5 * (1.0 - Math.Sin(scale * i)));
            this.mulr2[i] = (float)(+0.5 * (1.0 + Math.Sin(scale * i)));
            this.muli2[i] = (float)(+0.5 * Math.Cos(scale * i));
        }
    }

    /// <summary>
    /// Reports the full real length N, not the half length kept in n.
    /// </summary>
    public int Version { get { return this.n * 2; } }

    int IVersioned.Version() => Version;
    #region Public methods

    /// <summary>
    /// Forward FFT of a real signal
    /// </summary>
    /// <param name="re_in">Input signal samples</param>
    /// <param name="re_out">Real components output</param>
    /// <param name="im_out">Imaginary components output</param>
    public void Forward(float[] re_in, float[] re_out, float[] im_out)
    {
        // ---De-interleave input
        for (var i = 0; i < this.n; i++)
        {
            // re_in must hold at least 2n samples; a shorter array throws
            // IndexOutOfRangeException.
            this.ren[i] = re_in[2 * i];
            this.imn[i] = re_in[2 * i + 1];
        }

        // ---FFT
        var k = this.n;
        // Highest bit of the n-point index; the bit-reversal below counts downward from it.
        int mask = n >> 1;
        int shift = this.n - 1;
        var q = 0;
        while (k >= 2)
        {
            var kq = k >> 1;

            var wr = 1f;
            var wi = 0f;
            var wre = this.cos1[q];
            // The negative sine gives the forward-direction twiddle; the inverse paths use +sin.
            var wim = -this.sin1[q];
            q++;

            for (var e = 0; e < kq; e++)
            {
                for (var i = e; i < this.n; i += k)
                {
                    var j = i + kq;
                    var reMSum = this.ren[i] + this.ren[j];
                    var imMSum = this.imn[i] + this.imn[j];
                    var reMDif = this.ren[i] - this.ren[j];
                    var imMDif = this.imn[i] - this.imn[j];
                    this.ren[j] = (reMDif * wr) - (imMDif * wi);
                    this.imn[j] = (imMDif * wr) + (reMDif * wi);

                    // Sum and difference are computed before either slot is overwritten, so the
                    // in-place butterfly never reads a value it has already changed.
                    this.ren[i] = reMSum; // keep last
                    this.imn[i] = imMSum;
                }

                // Rotates the twiddle by one step through complex multiplication instead of
                // calling cos/sin for each e.
                var reTemp = (wr * wre) - (wi * wim);
                wi = (wi * wre) + (wr * wim);
                wr = reTemp;
            }

            k >>= 1;
        }

        var i2 = 0;
        // Bit-reversal permutation reorders the decimation-in-frequency output; the swap only when
        // i > i2 keeps each pair from being swapped twice.
        for (var i = 0; i < shift; i++)
        {
            if (i > i2)
            {
                var re = this.ren[i2];
                var im = this.imn[i2];
                this.ren[i2] = this.ren[i];
                this.imn[i2] = this.imn[i];
                this.ren[i] = re;
                this.imn[i] = im;
            }

            var m = mask;
            while (i2 >= m)
            {
                i2 -= m;
                m >>= 1;
            }

            i2 += m;
        }

        // ---Post multiply
        re_out[0] = (this.ren[0] * this.mulr1[0]) - (this.imn[0] * this.muli1[0]) +
                    (this.ren[0] * this.mulr2[0]) + (this.imn[0] * this.muli2[0]);
        im_out[0] = (this.imn[0] * this.mulr1[0]) + (this.ren[0] * this.muli1[0]) +
                    (this.ren[0] * this.muli2[0]) - (this.imn[0] * this.mulr2[0]);
        for (var i = 1; i < this.n; i++)
        {
            re_out[i] = (this.ren[i] * this.mulr1[i]) - (this.imn[i] * this.muli1[i]) +
                        (this.ren[this.n - i] * this.mulr2[i]) + (this.imn[this.n - i] * this.muli2[i]);
            im_out[i] = (this.imn[i] * this.mulr1[i]) + (this.ren[i] * this.muli1[i]) +
                        (this.ren[this.n - i] * this.muli2[i]) - (this.imn[this.n - i] * this.mulr2[i]);
        }

        // The Nyquist bin is the real-part sum minus the imaginary-part sum of the half-length DC
        // term; re_out and im_out need n + 1 slots.
        re_out[this.n] = this.ren[0] - this.imn[0];
        im_out[this.n] = 0; // always real number
    }

    /// <summary>
    /// Inverse FFT, output doubled
    /// </summary>
    /// <param name="re">Real components input</param>
    /// <param name="im">Imaginary components input</param>
    /// <param name="OUT">Time-domain output</param>
    public void Inverse(float[] re, float[] im, float[] OUT)
    {
        // ---Pre multiply
        for (var i = 0; i < this.n; i++)
        {
            // re and im must hold n + 1 values because index n - i reaches n when i = 0.
            this.ren[i] = (re[i] * this.mulr1[i]) + (im[i] * this.muli1[i]) +
                          (re[this.n - i] * this.mulr2[i]) - (im[this.n - i] * this.muli2[i]);
            this.imn[i] = (im[i] * this.mulr1[i]) - (re[i] * this.muli1[i]) -
                          (re[this.n - i] * this.muli2[i]) - (im[this.n - i] * this.mulr2[i]);
        }

        // ---FFT
        var k = this.n;
        int mask = n >> 1;
        int shift = this.n - 1;
        var q = 0;
        while (k >= 2)
        {
            var kq = k >> 1;

            var wr = 1f;
            var wi = 0f;
            var wre= this.cos1[q];
            var wim= this.sin1[q];
            q++;

            for (var e = 0; e < kq; e++)
            {
                for (var i = e; i < this.n; i += k)
                {
                    var j = i + kq;
                    var reMSum = this.ren[i] + this.ren[j];
                    var imMSum = this.imn[i] + this.imn[j];
                    var reMDif = this.ren[i] - this.ren[j];
                    var imMDif = this.imn[i] - this.imn[j];
                    this.ren[j] = (reMDif * wr) - (imMDif * wi);
                    this.imn[j] = (imMDif * wr) + (reMDif * wi);

                    this.ren[i] = reMSum; // keep last
                    this.imn[i] = imMSum;
                }

                var reTemp = (wr * wre) - (wi * wim);
                wi = (wi * wre) + (wr * wim);
                wr = reTemp;
            }

            k >>= 1;
        }

        var i2 = 0;
        for (var i = 0; i < shift; i++)
        {
            if (i > i2)
            {
                var re_ = this.ren[i2];
                var im_ = this.imn[i2];
                this.ren[i2] = this.ren[i];
                this.imn[i2] = this.imn[i];
                this.ren[i] = re_;
                this.imn[i] = im_;
            }

            var m = mask;
            while (i2 >= m)
            {
                i2 -= m;
                m >>= 1;
            }

            i2 += m;
        }

        // ---Output
        for (var i = 0; i < this.n; i++)
        {
            // No 1/n scaling is applied, so a Forward followed by Inverse returns the signal
            // multiplied by n.
            OUT[2 * i] = this.ren[i] * 2;
            OUT[2 * i + 1] = this.imn[i] * 2;
        }
    }

    /// <summary>
    /// Inverse FFT, output scaled by 2/Length
    /// </summary>
    /// <param name="re">Real components input</param>
    /// <param name="im">Imaginary components input</param>
    /// <param name="OUT">Time-domain output</param>
    public void InverseScaled(float[] re, float[] im, float[] OUT)
    {
        // pre multiply
        for (var i = 0; i < this.n; i++)
        {
            this.ren[i] = (re[i] * this.mulr1[i]) + (im[i] * this.muli1[i]) +
                          (re[n - i] * this.mulr2[i]) - (im[n - i] * this.muli2[i]);
            this.imn[i] = (im[i] * this.mulr1[i]) - (re[i] * this.muli1[i]) -
                          (re[n - i] * this.muli2[i]) - (im[n - i] * this.mulr2[i]);
        }

        var k = this.n;
        int mask = n >> 1;
        int shift = this.n - 1;
        var q = 0;
        while (k >= 2)
        {
            var kq = k >> 1;

            var wr = 1f;
            var wi = 0f;
            var wre = this.cos1[q];
            var wim = this.sin1[q];
            q++;

            for (var e = 0; e < kq; e++)
            {
                for (var i = e; i < this.n; i += k)
                {
                    var j = i + kq;
                    var reMSum = this.ren[i] + this.ren[j];
                    var imMSum = this.imn[i] + this.imn[j];
                    var reMDif = this.ren[i] - this.ren[j];
                    var imMDif = this.imn[i] - this.imn[j];
                    this.ren[j] = (reMDif * wr) - (imMDif * wi);
                    this.imn[j] = (imMDif * wr) + (reMDif * wi);

                    this.ren[i] = reMSum; // keep last
                    this.imn[i] = imMSum;
                }

                var reTemp = (wr * wre) - (wi * wim);
                wi = (wi * wre) + (wr * wim);
                wr = reTemp;
            }

            k >>= 1;
        }

        var i2 = 0;
        for (var i = 0; i < shift; i++)
        {
            if (i > i2)
            {
                var re_ = this.ren[i2];
                var im_ = this.imn[i2];
                this.ren[i2] = this.ren[i];
                this.imn[i2] = this.imn[i];
                this.ren[i] = re_;
                this.imn[i] = im_;
            }

            var m = mask;
            while (i2 >= m)
            {
                i2 -= m;
                m >>= 1;
            }

            i2 += m;
        }

        k = 0;
        var j2 = 0;
        while (k < this.n)
        {
            // Division by n, that is 2/N of the full length, undoes the gain of the forward
            // transform.
            OUT[j2++] = this.ren[k] / this.n;
            OUT[j2++] = this.imn[k] / this.n;
            k++;
        }
    }

    /// <summary>
    /// im_in is ignored; the input is taken as purely real.
    /// </summary>
    public void Forward(float[] re_in, float[] im_in, float[] re_out, float[] im_out)
    {
        Forward(re_in, re_out, im_out);
    }

    public void ForwardSsb(float[] re_in, float[] im_in, float[] re_out, float[] im_out)
    {
        Forward(re_in, re_out, im_out);
    }

    /// <summary>
    /// im_out is never written; the time-domain result is real and goes to OUT.
    /// </summary>
    public void Inverse(float[] re, float[] im, float[] OUT, float[] im_out)
    {
        Inverse(re, im, OUT);
    }

    public void InverseScaled(float[] re, float[] im, float[] OUT, float[] im_out)
    {
        InverseScaled(re, im, OUT);
    }

    /// <summary>
    /// Computes the FFT of a Signal and converts the result into Frequency + Amplitude
    /// </summary>
    /// <param name="re_in">Input signal samples</param>
    /// <param name="ampDensity">Output Frequency + Amplitude, at most Length/2+1 values</param>
    /// <param name="bNormalise">False - the output is raw and not normalised by input signal (typical usage) / True - the output is normalised</param>
    public void Magnitude(float[] re_in, float[] ampDensity, bool bNormalise)
    {
        // Writing into the shared re2/im2 buffers makes concurrent calls on one instance
        // interfere.
        Forward(re_in, this.re2, this.im2);

        // compute complex modulus
        if (bNormalise)
        {
            // ampDensity may be shorter than n + 1; longer arrays overrun re2.
            for (var i = 0; i < ampDensity.Length; i++)
            {
                ampDensity[i] = (float)(Math.Sqrt((this.re2[i] * this.re2[i]) + (this.im2[i] * this.im2[i])) / this.n);
            }
        }
        else
        {
            for (var i = 0; i < ampDensity.Length; i++)
            {
                ampDensity[i] = (float)(Math.Sqrt((this.re2[i] * this.re2[i]) + (this.im2[i] * this.im2[i])));
            }
        }
    }

    /// <summary>
    /// Computes the FFT of a Signal and converts the result into Frequency + Intensity
    /// </summary>
    /// <param name="re_in">Input signal samples</param>
    /// <param name="intensityDensity">Output Frequency + Intensity, at most Length/2+1 values</param>
    /// <param name="bNormalise">False - the output is raw and not normalised by input signal (typical usage) / True - the output is normalised</param>
    public void PowerSpectrum(float[] re_in, float[] intensityDensity, bool bNormalise)
    {
        Forward(re_in, this.re2, this.im2);

        // compute squared complex modulus
        if (bNormalise)
        {
            for (var i = 0; i < intensityDensity.Length; i++)
            {
                // Normalising divides by n (N/2), not by N.
                intensityDensity[i] = ((this.re2[i] * this.re2[i]) + (this.im2[i] * this.im2[i])) / this.n;
            }
        }
        else
        {
            for (var i = 0; i < intensityDensity.Length; i++)
            {
                intensityDensity[i] = (this.re2[i] * this.re2[i]) + (this.im2[i] * this.im2[i]);
            }
        }
    }

    public DataSeries Magnitude(DataSeries signal, bool bNormalise)
    {

        var spectrum = new float[this.n + 1];
        Magnitude(signal.GetValues(), spectrum, bNormalise);
        return new DataSeries(signal.GetDimension(), spectrum, false);
    }

    public DataSeries PowerSpectrum(DataSeries signal, bool bNormalise)
    {

        var spectrum = new float[this.n + 1];
        PowerSpectrum(signal.GetValues(), spectrum, bNormalise);
        return new DataSeries(signal.GetDimension(), spectrum, false);
    }

    /// <summary>
    /// Swaps the first and the second half of the samples in place
    /// </summary>
    /// <param name="re">Samples, the count must be even</param>
    public static void SwapHalves(float[] re)
    {
        // An odd length is rejected, because the halves must match in size for a one-to-one swap.
        if ((re.Length & 0x0001) == 0x0001)
        {
            throw new ArgumentException(StringResolver.GetString(-1079718094));
        }

        int end = re.Length / 2;
        int i = 0;
        while (i < re.Length / 2)
        {
            // For a length of 6, element 0 swaps with 3, 1 with 4 and 2 with 5.
            int os = i + end;
            float val = re[i];
            re[i] = re[os]; // swap
            re[os] = val;
            i++;
        }
    }
    #endregion
}
