/*
 * Resamples a series with SignalOperations.ResampleByRatio using the frequency, frame size, hop
 * size and window settings. It then reads that result back at one position per input sample and
 * blends it with the input. The output always has the input's length. Reset is empty, so nothing
 * is carried between Execute calls.
 */
using System.Linq;

internal sealed class FrequencyWindowFilter : ScalarTransform
{
    private double frequency;
    private arz window;
    private int frameSize;
    private int hopSize;

    public FrequencyWindowFilter(double frequency, int frameSize = 1024, int hopSize = 128, arz window = arz.Triangular)
    {
        SetFrequency(frequency);
        SetFrameSize(frameSize);
        SetHopSize(hopSize);
        SetWindow(window);
    }

    public double GetFrequency()
    {
        return frequency;
    }

    public void SetFrequency(double value)
    {
        frequency = value;
    }

    public arz GetWindow()
    {
        return window;
    }

    public void SetWindow(arz value)
    {
        window = value;
    }

    public int GetFrameSize()
    {
        return frameSize;
    }

    public void SetFrameSize(int value)
    {
        frameSize = value;
    }

    public int GetHopSize()
    {
        return hopSize;
    }

    public void SetHopSize(int value)
    {
        hopSize = value;
    }

    public override DataSeries Execute(DataSeries signal, ApplyMode mode = default)
    {
        DataSeries resampled = SignalOperations.ResampleByRatio(signal, GetFrequency(), GetFrameSize(), GetHopSize(), GetWindow());

        // Index positions of the resampled series, used as the x axis for interpolation.
        float[] positions = Enumerable.Range(0, resampled.GetLength()).Select(i => (float)i).ToArray();
        // Input index i is read from resampled position frequency * i. For example, with frequency
        // 2, output sample 3 is read at position 6.
        float[] targets = Enumerable.Range(0, signal.GetLength()).Select(ScaledPosition).ToArray();

        float[] output = new float[targets.Length];
        MathUtil.Interpolate(positions, resampled.GetValues(), targets, output);

        for (int i = 0; i < output.Length; i++)
        {
            // Each output sample is the input sample and the interpolated value, each scaled by
            // the two factors returned above.
            output[i] = signal[i] * __n856b1da801c590428575130d() + output[i] * __nfeebc88c727d135ce901bd07();
        }

        return new DataSeries(signal.GetDimension(), output, false);
    }

    public override void Reset()
    {
    }

    private float ScaledPosition(int index)
    {
        return (float)(GetFrequency() * index);
    }
}
