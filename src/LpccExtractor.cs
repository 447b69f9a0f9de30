/*
 * Turns each frame into linear-prediction cepstral coefficients. The frame is autocorrelated via
 * FFT, a linear predictor of the chosen order is solved from that result, and its coefficients and
 * gain are expanded into cepstral features, optionally weighted by a lifter. Compute reuses
 * buffers allocated once in the constructor; Copy builds a new instance with its own buffers from
 * the same settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NWaves.FeatureExtractors.Options;

internal sealed class LpccExtractor : FeatureExtractorBase
{
    protected readonly int _lpccOrder;
    protected readonly int _liftings;
    protected readonly float[] _lifter;
    protected readonly FftConvolver _convolver;
    protected readonly float[] LpcCoefficients;
    protected readonly float[] _lpc;
    protected readonly float[] _preFrame;

    public LpccExtractor(LpccOptions p) : base(p)
    {
        FeatureCount = p.FeatureCount;

        // A non-positive LpcOrder falls back to one less than the feature count, e.g. 13 features
        // give order 12.
        _lpccOrder = p.LpcOrder > 0 ? p.LpcOrder : FeatureCount - 1;

        // Full correlation of two FrameSize signals spans 2*FrameSize-1 samples, so padding to the
        // next power of two avoids circular wrap-around, e.g. frame 512 gives 1023 and FFT size
        // 1024.
        FftSize = MathUtil.NextPowerOfTwo(2 * FrameSize - 1);

        _convolver = new FftConvolver(FftSize);

        _liftings = p.LifterSize;
        _lifter = _liftings > 0 ? WindowFactory.Lifter(FeatureCount, _liftings) : null;

        _preFrame = new float[FrameSize];
        LpcCoefficients = new float[FftSize];
        _lpc = new float[_lpccOrder + 1];
    }

    public override List<string> GetFeatureNames()
    {
        return Enumerable.Range(0, FeatureCount).Select(p => $"{"LPCC"}_{p}").ToList();
    }

    public override void Compute(float[] input, float[] features)
    {
        ArrayCopier.Copy(input, _preFrame, FrameSize, 0, 0);
        _convolver.Correlate(input, _preFrame, LpcCoefficients);

        // Clears predictor values left from the previous frame before solving.
        for (var i = 0; i < _lpc.Length; i++)
        {
            _lpc[i] = 0.0f;
        }

        var gain = FilterDesign.SolveLinearPredictor(LpcCoefficients, _lpc, _lpccOrder, FrameSize - 1);
        FilterDesign.ExpandLogSeries(_lpc, gain, features);

        if (_lifter is not null)
        {
            ArrayMath.Multiply(features, _lifter);
        }
    }

    public override bool NeedsPadding()
    {
        return true;
    }

    public override FeatureExtractorBase Copy()
    {
        var p = new LpccOptions
        {
            SamplingRate = SamplingRate,
            FeatureCount = FeatureCount,
            FrameDuration = FrameDuration,
            HopDuration = HopDuration,
            LpcOrder = _lpccOrder,
            LifterSize = _liftings,
            PreEmphasis = PreEmphasis,
            Window = Window
        };

        return new LpccExtractor(p);
    }
}
