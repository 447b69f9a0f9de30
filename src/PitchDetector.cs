/*
 * Estimates one pitch value per frame. It correlates the frame with a copy of itself, then picks
 * the strongest correlation peak within a lag range set by the high and low frequency limits. The
 * constructor sizes the correlation buffers from adsk(). The clone method rebuilds an equivalent
 * detector from the stored options.
 */
using System;
using System.Collections.Generic;
using NWaves.FeatureExtractors.Options;

internal sealed class PitchDetector : FeatureExtractorBase
{
    private readonly List<string> featureNames;
    protected readonly float lowFrequency;
    protected readonly float highFrequency;
    protected readonly FftConvolver fftTransform;
    protected readonly float[] frameBuffer;
    protected readonly float[] spectrum;

    public PitchDetector(PitchOptions options) : base(options)
    {
        lowFrequency = (float)options.LowFrequency;
        highFrequency = (float)options.HighFrequency;
        // Size 2 * adsk() - 1 holds every lag of a full correlation, and it is rounded up to a
        // power of two. For example, adsk() = 512 gives 1024.
        adsb = MathUtil.NextPowerOfTwo(2 * adsk() - 1);
        fftTransform = new FftConvolver(adsb);
        frameBuffer = new float[adsk()];
        spectrum = new float[adsb];
        adsf(1);
        featureNames = new List<string> { StringResolver.GetString(-1079720183) };
    }

    public override List<string> FeatureNames => featureNames;

    public override void ComputePitch(float[] samples, float[] features)
    {
        ArrayCopier.sox(samples, frameBuffer, adsk(), 0, 0);
        // In the correlation output, index adsk() - 1 corresponds to lag zero, which is why the
        // offsets below add and subtract adsk() - 1.
        fftTransform.Correlate(samples, frameBuffer, spectrum);

        // Integer truncation. For example, 16000 / 400 gives minLag 40 and 16000 / 80 gives maxLag
        // 200.
        int minLag = (int)(adso() / highFrequency);
        int maxLag = (int)(adso() / lowFrequency);
        int start = minLag + adsk() - 1;
        // The search is clipped to the buffer. With adsk() = 512, start is 551 and end is min(751,
        // 1024).
        int end = Math.Min(start + maxLag, spectrum.Length);

        float max = start < spectrum.Length ? spectrum[start] : 0f;
        // If no later index beats spectrum[start], the peak stays at minLag. Because the
        // comparison is strict, the first of several equal maxima wins.
        int peakIndex = minLag;
        for (int k = start; k < end; k++)
        {
            if (spectrum[k] > max)
            {
                max = spectrum[k];
                peakIndex = k - adsk() + 1;
            }
        }

        // Peaks of 1 or less give 0. Otherwise the value is adso() divided by the lag. For
        // example, 16000 / 100 gives 160.
        features[0] = max > 1f ? (float)adso() / (float)peakIndex : 0f;
    }

    public override bool __n9a77cd2eabce6c679fed4741()
    {
        return true;
    }

    /// <summary>
    /// Builds a new detector from the same settings, so the copy allocates its own buffers.
    /// </summary>
    public override FeatureExtractorBase __nacd3888ca77b6b0cf8634227()
    {
        PitchOptions options = new PitchOptions();
        options.SamplingRate = adso();
        options.FrameDuration = adsg();
        options.HopDuration = adsi();
        options.LowFrequency = lowFrequency;
        options.HighFrequency = highFrequency;
        options.PreEmphasis = adsc;
        options.Window = adsd;
        return new PitchDetector(options);
    }
}
