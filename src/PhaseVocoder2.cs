/*
 * Transforms each spectrum frame passed to Process. Bins are converted from real and imaginary
 * parts into magnitude and an estimated true frequency, using the phase change since the previous
 * frame. Each bin is then moved to its index scaled by the gain value, and real and imaginary
 * parts are rebuilt from a running phase for each bin. The phase histories persist between frames
 * in fields and are cleared by ResetState.
 */
using System;
using System.Linq;

internal sealed class PhaseVocoder2 : SpectralProcessorBase
{
    float gain;

    /// <summary>
    /// Per-bin working arrays of fftSize/2+1 entries: fftPlan holds magnitudes, lastMagnitudes
    /// holds the phase and then the estimated frequency, lastFrequency keeps the previous frame's
    /// phase, and inverseFFTPlan accumulates the output phase.
    /// </summary>
    readonly float[] fftPlan;
    readonly float[] inverseFFTPlan;
    readonly float[] lastMagnitudes;
    readonly float[] lastFrequency;
    readonly float ratio;

    public PhaseVocoder2(int sampleRate, double overallGain, int fftSize = 1024, int hopSize = 64) : base(hopSize, fftSize)
    {
        SetGain((float)overallGain);
        // Two pi divided by fftSize times the window's energy, scaled down by the oversampling
        // factor from the base class.
        this.windowScale = (float)(Math.PI * 2 / (this.fftSize * window.Select(x => x * x).Sum() / oversampling));
        // Integer division, so a sample rate of 48000 with an fftSize of 1024 gives 46 per bin.
        ratio = sampleRate / this.fftSize;
        this.fftPlan = new float[this.fftSize / 2 + 1];
        this.lastMagnitudes = new float[this.fftSize / 2 + 1];
        this.lastFrequency = new float[this.fftSize / 2 + 1];
        this.inverseFFTPlan = new float[this.fftSize / 2 + 1];
    }
    public float GetGain()
    {
        return this.gain;
    }
    public void SetGain(float gain)
    {
        this.gain = gain;
    }
    protected override void Process(float[] inputMagnitudes, float[] inputFrequency, float[] outMagnitudes, float[] outFrequency)
    {
        int i;
        double tau = 2 * Math.PI;
        float osampbin = (float)(tau * oversampling / fftSize);
        float realPart, imagPart;
        for (i = 1; i <= fftSize / 2; i++)
        {
            realPart = inputMagnitudes[i];
            imagPart = inputFrequency[i];
            fftPlan[i] = (float)Math.Sqrt(realPart * realPart + imagPart * imagPart);
            lastMagnitudes[i] = (float)Math.Atan2(imagPart, realPart);
            // The phase change since the last frame. The current phase is then saved so the next
            // frame can compare against it.
            float f = lastMagnitudes[i] - lastFrequency[i];
            lastFrequency[i] = lastMagnitudes[i];
            // Subtracts the advance expected for bin i, i*osampbin, and brings what remains into a
            // single 2π span around zero.
            double f2 = MathUtil.Modulo(f - i * osampbin + Math.PI, tau) - Math.PI;
            // Converts the bin index plus the phase deviation into a frequency. A deviation of
            // zero gives exactly i*ratio.
            lastMagnitudes[i] = ratio * (i + (float)f2 / osampbin);
        }
        // The input arrays are reused as scratch space for the shifted spectrum, so they must hold
        // at least fftSize entries.
        Array.Clear(inputMagnitudes, 0, fftSize);
        Array.Clear(inputFrequency, 0, fftSize);
        int j;
        // With a gain of 2 and an fftSize of 1024, bins 0 to 256 map to 0 to 512, and the loop
        // stops at the first bin whose scaled index passes fftSize/2. Magnitudes that land on the
        // same index add up, but the frequency stored there comes from the last source bin.
        for (i = 0; i <= fftSize / 2 && (j = (int)(i * GetGain())) <= fftSize / 2; i++)
        {
            inputMagnitudes[j] += fftPlan[i];
            inputFrequency[j] = lastMagnitudes[i] * GetGain();
        }
        for (i = 1; i <= fftSize / 2; i++)
        {
            float magnitude = inputMagnitudes[i];
            float deviation = (inputFrequency[i] - i * ratio) / ratio;
            // The output phase accumulates across frames, advancing by the bin's expected step
            // plus its deviation.
            inverseFFTPlan[i] += osampbin * (deviation + i);
            outMagnitudes[i] = (float)(magnitude * Math.Cos(inverseFFTPlan[i]));
            outFrequency[i] = (float)(magnitude * Math.Sin(inverseFFTPlan[i]));
        }
    }
    public override void ResetState()
    {
        // Clears both phase histories so the next frame starts from zero phase. fftPlan and
        // lastMagnitudes are rewritten for bins 1 and up on every Process call.
        base.ResetState();
        Array.Clear(lastFrequency, 0, lastFrequency.Length);
        Array.Clear(inverseFFTPlan, 0, inverseFFTPlan.Length);
    }
}
