/*
 * Streams a signal through a block-based spectral process. Each sample and a matching reference
 * sample are buffered, and every hopSize samples a Hann-windowed FFT block is formed whose
 * spectrum keeps the signal's magnitude but takes the reference's phase. The inverse block is
 * windowed again, overlap-added with the previous block's tail, scaled as wet output and mixed
 * with the dry reference. ProcessSample drives ProcessBlock, and Convolve feeds whole series
 * through ProcessSample, so state carries across calls until Reset.
 */
using System;

internal sealed class OverlapAddConvolver : ScalarTransform
{
    private readonly int hopSize;
    private readonly int fftSize;
    private readonly int overlap;
    private readonly RealFft fft;
    private readonly float[] window;
    private readonly float[] inputBuffer;
    private readonly float[] referenceBuffer;
    private readonly float[] inputReal;
    private readonly float[] inputImag;
    private readonly float[] referenceReal;
    private readonly float[] referenceImag;
    private readonly float[] outputReal;
    private readonly float[] outputImag;
    /// <summary>
    /// Holds the last overlap samples of the previous windowed inverse block, which are added to
    /// the start of the next one.
    /// </summary>
    private readonly float[] tail;
    /// <summary>
    /// Next write slot in the input and reference buffers; reaching fftSize triggers a block.
    /// </summary>
    private int inputIndex;
    /// <summary>
    /// Next sample of outputReal to hand out, restarted at 0 after each block.
    /// </summary>
    private int outputIndex;

    public OverlapAddConvolver(int hopSize, int fftSize = 0)
    {
        this.hopSize = hopSize;
        // With no size given the FFT is eight hops long: hopSize 64 gives fftSize 512 and overlap
        // 448.
        this.fftSize = fftSize > 0 ? fftSize : 8 * hopSize;
        overlap = this.fftSize - this.hopSize;
        Guard.NotGreaterThan(this.hopSize, this.fftSize, StringResolver.GetString(-1079715268), StringResolver.GetString(-1079715379));
        fft = new RealFft(this.fftSize);
        window = WindowFactory.Create(WindowType.Hann, this.fftSize, Array.Empty<object>());
        inputBuffer = new float[this.fftSize];
        inputReal = new float[this.fftSize];
        inputImag = new float[this.fftSize];
        referenceBuffer = new float[this.fftSize];
        referenceReal = new float[this.fftSize];
        referenceImag = new float[this.fftSize];
        outputReal = new float[this.fftSize];
        outputImag = new float[this.fftSize];
        tail = new float[overlap];
    }

    public float ProcessSample(float input, float reference)
    {
        inputBuffer[inputIndex] = input;
        referenceBuffer[inputIndex] = reference;
        inputIndex++;
        if (inputIndex == fftSize)
        {
            ProcessBlock();
        }
        // Each call returns one sample, so output lags input. Before the first block the
        // still-zero outputReal is returned. After each block exactly outputReal[0] to
        // outputReal[hopSize-1] are read.
        return outputReal[outputIndex++];
    }

    protected void ProcessBlock()
    {
        ArrayCopier.Copy(inputBuffer, inputReal, fftSize, 0, 0);
        ArrayCopier.Copy(referenceBuffer, referenceReal, fftSize, 0, 0);
        ArrayMath.MultiplyInPlace(inputReal, window);
        ArrayMath.MultiplyInPlace(referenceReal, window);
        fft.Forward(inputReal, inputReal, inputImag);
        fft.Forward(referenceReal, referenceReal, referenceImag);

        // The DC bin is zeroed. For bins 1 to fftSize/2 the output takes the signal's magnitude
        // and the reference's phase. A signal bin (3, 4) has magnitude 5 and a reference bin (0,
        // 2) has phase π/2, so the output bin is (0, 5).
        outputReal[0] = 0f;
        for (int bin = 1; bin <= fftSize / 2; bin++)
        {
            double magnitude = Math.Sqrt(inputReal[bin] * inputReal[bin] + inputImag[bin] * inputImag[bin]);
            double phase = Math.Atan2(referenceImag[bin], referenceReal[bin]);
            outputReal[bin] = (float)(magnitude * Math.Cos(phase));
            outputImag[bin] = (float)(magnitude * Math.Sin(phase));
        }

        fft.Inverse(outputReal, outputImag, outputReal);
        ArrayMath.MultiplyInPlace(outputReal, window);

        // For overlap-add, the first overlap samples get the saved tail. Samples from hopSize
        // onward are then saved as the next tail before gain scaling, so the tail stays unscaled.
        for (int i = 0; i < overlap; i++)
        {
            outputReal[i] += tail[i];
        }
        ArrayCopier.Copy(outputReal, tail, overlap, hopSize, 0);

        for (int i = 0; i < outputReal.Length; i++)
        {
            // With fftSize 512 and a wet gain of 1, each sample is multiplied by 1/512. The dry
            // reference added is from this same block, before the shift below.
            outputReal[i] *= WetGain() / fftSize;
            outputReal[i] += referenceBuffer[i] * DryGain();
        }

        // Moves the newest overlap samples to the front, so the next block needs only hopSize new
        // samples, written from index overlap.
        ArrayCopier.Copy(inputBuffer, inputBuffer, overlap, hopSize, 0);
        ArrayCopier.Copy(referenceBuffer, referenceBuffer, overlap, hopSize, 0);
        inputIndex = overlap;
        outputIndex = 0;
    }

    public override void Reset()
    {
        // A new instance starts at index 0 and waits fftSize samples. A reset one instead runs its
        // first block after hopSize samples, with zeros in the overlap part.
        inputIndex = overlap;
        outputIndex = 0;
        Array.Clear(inputBuffer, 0, inputBuffer.Length);
        Array.Clear(inputReal, 0, inputReal.Length);
        Array.Clear(inputImag, 0, inputImag.Length);
        Array.Clear(referenceBuffer, 0, referenceBuffer.Length);
        Array.Clear(referenceReal, 0, referenceReal.Length);
        Array.Clear(referenceImag, 0, referenceImag.Length);
        Array.Clear(outputReal, 0, outputReal.Length);
        Array.Clear(outputImag, 0, outputImag.Length);
        Array.Clear(tail, 0, tail.Length);
    }

    public DataSeries Convolve(DataSeries signal, DataSeries reference)
    {
        Guard.AreEqual(signal.GetDimension(), reference.GetDimension(), StringResolver.GetString(-1079715362), StringResolver.GetString(-1079715331));
        float[] result = new float[signal.GetLength()];
        int referenceIndex = 0;
        for (int i = 0; i < result.Length; i++, referenceIndex++)
        {
            // A shorter reference repeats: with 5 signal and 2 reference samples the reference
            // indices run 0, 1, 0, 1, 0.
            if (referenceIndex == reference.GetLength())
            {
                referenceIndex = 0;
            }
            result[i] = ProcessSample(signal[i], reference[referenceIndex]);
        }
        // The result has the signal's length and dimension. No Reset is done, so buffered samples
        // from earlier calls shape it.
        return new DataSeries(signal.GetDimension(), result, false);
    }
}
