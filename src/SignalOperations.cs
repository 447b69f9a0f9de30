/*
 * Static helpers over DataSeries, ComplexVector and float arrays for convolution and correlation,
 * filtering, resampling and time-scaling, value mapping and rectification, gain and level setting,
 * and spectrum estimation. Most methods construct a processing object and delegate a single call
 * to it. The DataSeries level methods clone the input and pass the clone's values to an in-place
 * array version, which overwrites the array it receives.
 */
using System;
using System.Linq;

static class SignalOperations
{
    public static DataSeries CombineSignals(DataSeries first, DataSeries second)
    {
        return new FftConvolver(0).Convolve(first, second);
    }

    public static ComplexVector CombineVectors(ComplexVector first, ComplexVector second)
    {
        return new apm().pfn(first, second, 0);
    }

    public static double[] ConvolveArrays(double[] first, double[] second)
    {
        // Each array becomes the real part of a ComplexVector with a null imaginary part; only the
        // real part of the combined result is returned.
        return CombineVectors(new ComplexVector(1, first, (double[])null, false), new ComplexVector(1, second, (double[])null, false)).GetReal();
    }

    public static DataSeries MixSignals(DataSeries first, DataSeries second)
    {
        return new FftConvolver(0).Correlate(first, second);
    }

    public static ComplexVector MixVectors(ComplexVector first, ComplexVector second)
    {
        return new apm().pfo(first, second, 0);
    }

    public static DataSeries ApplyFilterBank(DataSeries first, DataSeries second, int delay, ApplyMode FrequencyScalingStrategy)
    {
        IChainTransformer pipeline;

        // The second series supplies the kernel values and the delay; ApplyMode.flat selects
        // Processor, any other mode BlockConvolutionFilter, and the pipeline itself always runs
        // with ApplyMode.Default.
        if (FrequencyScalingStrategy == ApplyMode.flat)
        {
            pipeline = new Processor(second.GetValues(), delay);
        }
        else
        {
            pipeline = new BlockConvolutionFilter(second.GetValues(), delay);
        }

        return pipeline.Execute(first, ApplyMode.Default);
    }

    public static ComplexVector JoinVectors(ComplexVector first, ComplexVector second)
    {
        return new apm().pfp(first, second, 0);
    }

    public static DataSeries ResampleSignal(DataSeries r, int x, FirFilter amt)
    {
        uk rs = new uk();
        return rs.jzr(r, x, amt);
    }

    public static DataSeries DecimateSignal(DataSeries r, int x, FirFilter amt)
    {
        uk rs = new uk();
        return rs.jzs(r, x, amt);
    }

    public static DataSeries WindowedResample(DataSeries r, int x, FirFilter amt, int oldFrequency)
    {
        uk rs = new uk();
        return rs.jzt(r, x, amt, oldFrequency);
    }

    public static DataSeries ResampleSignalRange(DataSeries r, int x, int y, FirFilter amt)
    {
        uk rs = new uk();
        return rs.jzu(r, x, y, amt);
    }

    public static DataSeries ResampleByRatio(DataSeries r, double shift, int windowsize, int windowoverlap, arz type)
    {
        // A ratio within 1e-10 of 1 skips processing and returns a clone.
        if (Math.Abs(shift - 1d) < 1e-10)
        {
            return r.Clone();
        }

        IChainTransformer shifter;

        // Constructor argument order differs by strategy: the first three take overlap before
        // window size, while dfy takes window size first plus a trailing 0.
        switch (type)
        {
            case arz.PhaseVocoder:
                shifter = new PhaseVocoder(shift, windowoverlap, windowsize);
                break;
            case arz.TimeDomain:
                shifter = new vu(shift, windowoverlap, windowsize);
                break;
            case arz.Spectral:
                shifter = new ry(shift, windowoverlap, windowsize);
                break;
            default:
                shifter = new dfy(shift, windowsize, windowoverlap, 0);
                break;
        }

        return shifter.Execute(r, ApplyMode.Default);
    }

    public static DataSeries ResampleByRatioAuto(DataSeries r, double shift, arz type)
    {
        if (Math.Abs(shift - 1d) < 1e-10)
        {
            return r.Clone();
        }

        // Integer arithmetic truncates before qrp is applied: at 44100 the argument is 44100 *
        // 1024 / 16000 = 2822.
        int windowsize = MathUtil.qrp(r.GetDimension() * 1024 / 16000); // 1024 samples at 16 kHz, scaled to the signal's rate

        IChainTransformer shifter;

        // Overlaps are a tenth or an eighth of the derived window, the Spectral case uses a window
        // four times longer, and Standard or unknown values build dfy from the ratio alone.
        switch (type)
        {
            case arz.PhaseVocoder:
                shifter = new PhaseVocoder(shift, windowsize / 10, windowsize);
                break;
            case arz.TimeDomain:
                shifter = new vu(shift, windowsize / 8, windowsize);
                break;
            case arz.Spectral:
                shifter = new ry(shift, windowsize / 10, windowsize * 4);
                break;
            case arz.Standard:
            default:
                shifter = new dfy(shift);
                break;
        }

        return shifter.Execute(r, ApplyMode.Default);
    }

    public static DataSeries MapSignalValues(DataSeries signal, float InPaintMinimumY, float InPaintMaximumY)
    {
        int sampleRate = signal.GetDimension();

        Oscillator oscillator = new Oscillator(sampleRate, InPaintMinimumY, InPaintMaximumY);

        float[] data = signal.GetValues();

        // Each sample goes through the oscillator built from the series' rate and the two bounds;
        // Select is lazy, so the mapping runs when DataSeries consumes the sequence.
        var Transform = new System.Func<float, float>(
        delegate (float v)
        {
            return oscillator.Scale(v);
        }
        );

        return new DataSeries(sampleRate, data.Select(Transform));
    }

    public static DataSeries AbsoluteSignal(DataSeries signal)
    {
        int sampleRate = signal.GetDimension();

        float[] data = signal.GetValues();

        var Transform = new System.Func<float, float>(

        delegate (float value)
        {
            // Negative zero passes this test unchanged, and NaN falls to the negation branch.
            if (value >= 0)
            {
                return value;
            }
            else
            {
                return -value;
            }
        }

        );

        return new DataSeries(sampleRate, data.Select(Transform));
    }

    public static DataSeries HalfWaveRectify(DataSeries signal)
    {
        int sampleRate = signal.GetDimension();

        float[] data = signal.GetValues();

        var Rectify = new System.Func<float, float>(

        delegate (float value)
        {
            // NaN fails the comparison, so it is replaced by 0 along with negative samples.
            if (value >= 0)
            {
                return value;
            }
            else
            {
                return 0;
            }
        }

        );

        return new DataSeries(sampleRate, data.Select(Rectify));
    }

    public static DataSeries ApplyWindowedFilter(DataSeries signal, DataSeries filter, int windowSize, int overlap)
    {
        return new coz(filter, windowSize, overlap).Execute(signal, ApplyMode.Default);
    }

    //this is a normalization function which normalizes a signal according to its peak value
    public static void NormalizeArrayPeak(float[] signal, double amount)
    {
        // The target peak is whatever cis.aayr yields for amount; every sample is scaled by target
        // / max |sample|, so a peak of 0.5 with target 1 doubles the signal.
        float multiply = (float)cis.aayr(amount);
        float[] result = signal.Select(ik => Math.Abs(ik)).ToArray();
        float max = result.Max(); //this is the maximum absolute value in the sound data
        // An all-zero signal keeps a factor of 1 to avoid dividing by zero; an empty array never
        // gets here because Max throws on an empty sequence.
        float apply = max == 0 ? 1f : multiply / max;

        for (int i = 0; i < signal.Length; i++)
        {
            signal[i] *= apply;
        }
    }

    public static DataSeries NormalizeSignalPeak(DataSeries signal, double amount)
    {
        DataSeries newsignal = signal.Clone();
        float[] data = newsignal.GetValues();
        NormalizeArrayPeak(data, amount);
        return newsignal;
    }

    public static void ApplyGainArray(float[] signal, double amount)
    {
        // Every sample is multiplied by the same factor from cis.aayr, with no clipping.
        float multiply = (float)cis.aayr(amount);

        for (int i = 0; i < signal.Length; i++)
        {
            signal[i] *= multiply;
        }
    }

    public static DataSeries ApplyGain(DataSeries signal, double amount)
    {
        DataSeries newsignal = signal.Clone();
        float[] data = newsignal.GetValues();
        ApplyGainArray(data, amount);
        return newsignal;
    }

    public static void SetArrayPowerLevel(float[] signal, double amount)
    {
        float multiply = 0;

        for (int i = 0; i < signal.Length; i++)
        {
            multiply += (signal[i] * signal[i]);
        }

        // Scales so the mean square equals 10^(amount/10): for amount = -20, 100 samples with sum
        // of squares 4 get factor sqrt(100 * 0.01 / 4) = 0.5, giving mean square 0.01. A silent or
        // empty array keeps factor 1.
        float apply = multiply == 0 ? 1f : (float)Math.Sqrt(signal.Length * Math.Pow(10, amount / 10) / multiply);

        for (int i = 0; i < signal.Length; i++)
        {
            signal[i] *= apply;
        }

    }

    public static DataSeries SetSignalPowerLevel(DataSeries signal, double amount)
    {
        DataSeries newsignal = signal.Clone();
        float[] data = newsignal.GetValues();
        SetArrayPowerLevel(data, amount);
        return newsignal;
    }

    public static void MatchArrayLoudness(float[] signal, double amount)
    {
        float multiply = 0;

        for (int i = 0; i < signal.Length; i++)
        {
            multiply += (signal[i] * signal[i]);
        }

        // With an RMS of 0.1 this is 20, so amount is lowered by 20 before the same mean-square
        // formula as SetArrayPowerLevel is applied. For silence the logarithm is infinite, but the
        // zero check below keeps the factor at 1.
        double decibels = -20 * Math.Log10(Math.Sqrt((float)multiply / signal.Length));

        amount -= decibels;

        float apply = multiply == 0 ? 1f : (float)Math.Sqrt(signal.Length * Math.Pow(10, amount / 10) / multiply);
        
        for (int i = 0; i < signal.Length; i++)
        {
            signal[i] *= apply;
        }
    }

    public static DataSeries MatchSignalLoudness(DataSeries signal, double amount)
    {
        DataSeries newsignal = signal.Clone();
        float[] data = newsignal.GetValues();
        MatchArrayLoudness(data, amount);
        return newsignal;
    }

    public static float[] ComputeScaledWindow(DataSeries signal, int window_size, int step_size, WindowType window, int number_to_be_calculated, int window_band)
    {
        StftProcessor welch = new StftProcessor(window_size, step_size, window, number_to_be_calculated);
        float[] result = welch.ComputeAverageSpectrum(signal.GetValues());

        //calculate window normalization

        float apply;

        // A positive window_band scales by 2 / (sum of squared window values * window_band);
        // otherwise by 2 / (sum of window values)^2. For a window of four ones this gives 2 / (4 *
        // band), or 2 / 16 = 0.125.
        if (window_band > 0)
        {
            float[] winsum = WindowFactory.sll(window, window_size, System.Array.Empty<object>());

            var Select = new System.Func<float, float>(

            delegate (float value)
            {
                return value * value;
            }

            );

            float sum = winsum.Select(Select).Sum();
            apply = (2f / (sum * window_band));
        }
        else
        {
            float sum = WindowFactory.sll(window, window_size, System.Array.Empty<object>()).Sum();
            apply = (2f / (sum * sum));
        }

        for (int i = 0; i < result.Length; i++)
        {
            result[i] *= apply;
        }

        return result;
    }

    public static float[] ComputeDirectionalSpectrum(float[] time_array, float[] y_array, float[] frequencies, bool subtract_mean, bool scale)
    {
        Guard.nmc(time_array.Length, y_array.Length, StringResolver.GetString(-1079719055), StringResolver.GetString(-1079719138));

        float[] result = new float[frequencies.Length];

        // Mean removal writes into the caller's y_array, and the later scaling also uses the
        // centred values.
        if (subtract_mean == true)
        {
            float mean = y_array.Average();

            for (int i = 0; i < y_array.Length; i++)
            {
                y_array[i] = y_array[i] - mean;
            }
        }

        float[] cos_vals = new float[time_array.Length];
        float[] sin_vals = new float[time_array.Length];

        // Frequencies are multiplied by times directly, so they act as angular frequencies; the
        // cos and sin buffers are refilled for every frequency.
        for (int i = 0; i < frequencies.Length; i++)
        {
            float xc_sum = 0;
            float cs_sum = 0;
            float c2_sum = 0;
            float s2_sum = 0;
            float xs_sum = 0;

            for (int j = 0; j < time_array.Length; j++)
            {
                // calculate sin(x) and cos(x)
                cos_vals[j] = (float)Math.Cos(frequencies[i] * time_array[j]);
                sin_vals[j] = (float)Math.Sin(frequencies[i] * time_array[j]);

                xc_sum += y_array[j] * cos_vals[j];
                xs_sum += y_array[j] * sin_vals[j];

                cs_sum += cos_vals[j] * sin_vals[j];
                c2_sum += cos_vals[j] * cos_vals[j];
                s2_sum += sin_vals[j] * sin_vals[j];
            }
            
            // Time offset that makes the cosine and sine terms orthogonal, as in the Lomb-Scargle
            // periodogram, using 2*sum(cos*sin) and sum(cos^2)-sum(sin^2) as the double-angle
            // sums. A zero frequency gives 0/0 here, so that bin becomes NaN.
            float tau = (float)Math.Atan2(2 * cs_sum, c2_sum - s2_sum) / (2 * frequencies[i]);

            float sin_2omegatau = (float)Math.Sin(frequencies[i] * tau);
            float cos_2omegatau = (float)Math.Cos(frequencies[i] * tau);

            float xc_den = cos_2omegatau * cos_2omegatau * c2_sum + 2 * sin_2omegatau * cos_2omegatau * cs_sum + sin_2omegatau * sin_2omegatau * s2_sum;
            float xs_den = cos_2omegatau * cos_2omegatau * s2_sum - 2 * sin_2omegatau * cos_2omegatau * cs_sum + sin_2omegatau * sin_2omegatau * c2_sum;

            var result1 = cos_2omegatau * xc_sum + sin_2omegatau * xs_sum;
            var result1_1 = result1 * result1;
            result1_1 /= xc_den;

            var result2 = cos_2omegatau * xs_sum - sin_2omegatau * xc_sum;
            var result2_1 = result2 * result2;
            result2_1 /= xs_den;

            // Each bin is half the sum of the squared cosine and sine projections, each divided by
            // its own fitted energy.
            result[i] = 0.5f * (result1_1 + result2_1);


        }

        if (scale == true)
        {
            // Multiplies by 2 / sum(y^2): with an energy of 50, every bin is scaled by 0.04.
            float scaling_factor = 2 / y_array.Select(s => s * s).Sum();


            for (int i = 0; i < result.Length; i++)
            {
                result[i] *= scaling_factor;
            }
        }


        return result;
    }
}
