/*
 * Comb filter computing y[n] = gain·x[n] − feedback·y[n−order], either one sample at a time
 * through a ring of past outputs or over a whole series in one pass.
 */
using System.Collections.Generic;

internal sealed class RecursiveFilter : DigitalFilter {
    private readonly int _order;

    public RecursiveFilter(int order, double gain = 1d, double feedback = 0.6)
        : base((IEnumerable<float>)new float[1], (IEnumerable<float>)new float[order + 1]) {
        Denominator[0]     = 1f;
        Denominator[order] = (float)feedback;
        Numerator[0]       = (float)gain;
        _order             = order;
    }

    public override float Filter(float sample) {
        var gain     = Numerator[0];
        var feedback = Denominator[_order];
        var output   = gain * sample - feedback * History[HistoryIndex];
        History[HistoryIndex] = output;
        // The index walks downward and wraps from below 1 to HistoryLength − 1, so slot 0 is
        // skipped and the next read gets the oldest stored output.
        HistoryIndex = HistoryIndex - 1;
        if (HistoryIndex < 1) {
            HistoryIndex = HistoryLength - 1;
        }

        return output;
    }

    public override DataSeries Process(DataSeries series, ApplyMode mode = ApplyMode.Default) {
        if (mode != ApplyMode.Default) {
            return base.Process(series, mode);
        }

        var input    = series.GetValues();
        var output   = new float[input.Length];
        var gain     = Numerator[0];
        var feedback = Denominator[_order];
        for (var i = 0; i < _order && i < input.Length; i++) {
            output[i] = gain * input[i];
        }

        // j trails i by order, so output[j] is the fed-back y[n−order]; with order 3, i = 5 reads
        // output[2], while indices 0–2 were only scaled by gain above.
        for (int i = _order, j = 0; i < series.GetLength(); i++, j++) {
            output[i] = gain * input[i] - feedback * output[j];
        }

        return new DataSeries(series.GetDimension(), output, false);
    }

    public void SetCoefficients(double gain, double feedback) {
        Numerator[0]        = (float)gain;
        Denominator[_order] = (float)feedback;
    }
}
