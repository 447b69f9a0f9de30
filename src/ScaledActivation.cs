/*
 * Shapes single samples: each input is amplified, bent by one of several curves, scaled by an
 * output level and then mixed with the unshaped signal using the base wet and dry levels. Gain and
 * offset are set and read in decibels but are stored as linear factors.
 */
using System;

internal sealed class ScaledActivation : ScalarTransform {

    private ActivationMode mode;
    /// <summary>
    /// Gain and offset hold linear factors; the constructor defaults of 12 and -12 are decibel
    /// values that the setters convert.
    /// </summary>
    private float gain;
    private float offset;

    public ScaledActivation(ActivationMode mode, float gain = 12f, float offset = -12f) {
        SetMode(mode);
        SetGain(gain);
        SetOffset(offset);
    }

    public ActivationMode GetMode() {
        return mode;
    }

    public void SetMode(ActivationMode value) {
        mode = value;
    }

    public float GetGain() {
        return (float)Decibels.FromLinear(gain);
    }

    public void SetGain(float value) {
        gain = (float)Decibels.ToLinear(value);
    }

    public float GetOffset() {
        return (float)Decibels.FromLinear(offset);
    }

    public void SetOffset(float value) {
        offset = (float)Decibels.ToLinear(value);
    }

    public override float Scale(float input) {
        input *= gain;
        ActivationMode gi = GetMode();

        float result;

        switch (gi) {
            case ActivationMode.HardClip:
                // Hard clip limits the value to the range -0.5 to 0.5.
                if (input > 0.5f)
                {
                    result = 0.5f;
                }
                else if (input < -0.5f)
                {
                    result = -0.5f;
                }
                else {
                    result = input;
                }
                break;
            case ActivationMode.Exponential:
                if (input > 0f)
                {
                    // This is odd-symmetric exponential saturation that approaches 1 for large
                    // positive input and -1 for large negative input.
                    result = (float)(1d - Math.Exp(-input));
                }
                else {
                    result = (float)(-1d + Math.Exp(input));
                }
                break;
            case ActivationMode.FullWaveRectify:
                result = Math.Abs(input);
                break;
            case ActivationMode.HalfWaveRectify:
                if (input < 0f)
                {
                    result = 0f;
                }
                else {
                    result = Math.Abs(input);
                }
                break;
            case ActivationMode.SoftClip:
            default:
                // The soft clip is linear with slope 2 near zero, quadratic between 1/3 and 2/3 so
                // that the curve meets both neighbours, and flat beyond that; an input of 0.5
                // gives 1 - 0.25/3 ≈ 0.917, which is halved to ≈ 0.458.
                if (input > 2f / 3)
                {
                    result = 1f;
                }
                else if (input > 1f / 3)
                {
                    result = 1f - (2f - 3f * input) * (2f - 3f * input) / 3f;
                }
                else if (input < -2f / 3)
                {
                    result = -1f;
                }
                else if (input < -1f / 3)
                {
                    result = -1f + (2f + 3f * input) * (2f + 3f * input) / 3f;
                }
                else {
                    result = 2f * input;
                }
                result *= 0.5f;
                break;
        }
        // Offset acts as an output level on the shaped value, and the dry term uses the input
        // after the gain multiply, not the raw argument.
        result *= offset;
        return result * GetWetLevel() + input * GetDryLevel();
    }

    public override void Reset() { }
}
