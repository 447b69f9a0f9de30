using System;
using System.Linq;

/// <summary>
/// Time-stretches a series: frames are read every HopSize samples and written every OutputHop
/// samples, with phases rebuilt so tones keep their pitch.
/// </summary>
internal class PhaseVocoder
    : IChainTransformer
{
    protected readonly int HopSize;

    protected readonly int OutputHop;

    protected readonly int WindowSize;

    protected readonly double StretchRatio;

    protected readonly RealFft Transform;

    protected readonly float[] Window;

    protected readonly float WindowGain;

    protected readonly double[] ExpectedPhase;

    protected readonly float[] FrameReal;

    protected readonly float[] FrameImag;

    protected readonly double[] PrevPhase;

    protected readonly double[] SynthPhase;

    public PhaseVocoder(
        double spacing,
        int overlap,
        int windowFft = 0)
    {
        StretchRatio = spacing;
        HopSize = overlap;
        // Truncates toward zero, so a hop of 256 with spacing 1.5 gives 384, and a product below 1
        // gives 0, which stops the write position advancing.
        OutputHop = (int)(overlap * spacing);
        // With no explicit size the window is eight times the larger hop, e.g. hops 256 and 384
        // give 3072, so overlapping frames always cover each output sample.
        WindowSize = windowFft > 0 ? windowFft : 8 * Math.Max(
            val1: HopSize,
            val2: OutputHop);

        Transform = new RealFft(
            WindowSize);

        Window = WindowFactory.sll(
            WindowType.Hann,
            WindowSize);

        // Normalises the overlap-add of the squared window per output hop, so steady input comes
        // out at roughly unchanged level.
        WindowGain = 1.0f / (WindowSize * Window
            .Select(selector: x => x * x)
            .Sum() / OutputHop);

        // Per-bin phase advance per input sample, 2*pi*i/WindowSize, for bins 0 through
        // WindowSize/2.
        ExpectedPhase = Enumerable
            .Range(
                start: 0,
                count: WindowSize / 2 + 1)
            .Select(selector: i =>
            {
                var phase = 2.0 * Math.PI;

                var f = i;

                var x = phase * f;

                var y = x / (double)WindowSize;

                return y;
            }).ToArray();

        FrameReal = new float[WindowSize];

        FrameImag = new float[WindowSize];

        PrevPhase = new double[WindowSize / 2 + 1];

        SynthPhase = new double[WindowSize / 2 + 1];
    }

    public DataSeries Execute(
        DataSeries block,
        ApplyMode mode = default(ApplyMode))
    {
        var data = block.GetValues();

        // Sized for the stretched length plus one spare window, so the last frame's overlap-add
        // never runs past the end.
        var S = new float[
            (int)(data.Length * StretchRatio)
                + WindowSize];

        var index = 0;

        var offset = 0;

        // Only whole frames are processed; input shorter than one window yields an output of only
        // zeros.
        while (offset + WindowSize < data.Length)
        {
            ArrayCopier.sox(
                data,
                FrameReal,
                WindowSize,
                offset,
                0);

            ArrayMath.abmr(
                FrameReal,
                Window);

            Transform.Forward(
                FrameReal,
                FrameReal,
                FrameImag);

            PhaseVocoderPhaseLock();

            Transform.Inverse(
                FrameReal,
                FrameImag,
                FrameReal);

            for (var i = 0; i < FrameReal.Length; ++i)
            {
                S[index + i] +=
                    FrameReal[i] *
                    Window[i];
            }

            // Only the first OutputHop samples at the write position are scaled here, because
            // later frames still add into the rest.
            for (var i = 0; i < OutputHop; ++i)
            {
                S[index + i] *= WindowGain;
            }

            index += OutputHop;

            offset += HopSize;
        }

        // Scales the tail that no later frame will add into.
        for (; index < S.Length; ++index)
        {
            S[index] *= WindowGain;
        }

        return new DataSeries(
            block.GetDimension(),
            S,
            false);
    }

    /// <summary>
    /// Starts at bin 1, so the DC bin keeps its analysis values unchanged.
    /// </summary>
    protected virtual void PhaseVocoderPhaseLock()
    {
        for (int i = 1; i <= WindowSize / 2; ++i)
        {
            var magn = Math.Sqrt(
                (FrameReal[i] * FrameReal[i])
                + (FrameImag[i] * FrameImag[i]));

            var phase = Math.Atan2(
                FrameImag[i],
                FrameReal[i]);

            // Wraps the deviation from the expected advance into [-pi, pi) so the true frequency
            // estimate is unambiguous.
            var devPhase = MathUtil.qrr(
                phase
                - PrevPhase[i]
                - HopSize * ExpectedPhase[i]
                + Math.PI,
                2.0 * Math.PI) - Math.PI;

            var trueFreq = ExpectedPhase[i] + devPhase / HopSize;
            // Accumulates the output phase at the estimated frequency across the output hop; this
            // state carries between calls until Reset.
            SynthPhase[i] += OutputHop * trueFreq;

            PrevPhase[i] = phase;

            FrameReal[i] = (float)(magn * Math.Cos(SynthPhase[i]));
            FrameImag[i] = (float)(magn * Math.Sin(SynthPhase[i]));
        }
    }

    /// <summary>
    /// Clears phase history so the next series does not inherit phases from the previous one.
    /// </summary>
    public virtual void Reset()
    {
        Array.Clear(
            array: SynthPhase,
            index: 0,
            length: SynthPhase.Length);

        Array.Clear(
            array: PrevPhase,
            index: 0,
            length: PrevPhase.Length);
    }
}
