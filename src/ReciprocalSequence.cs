/*
 * Builds an FIR filter with recordCount equal taps, so its output is a moving average.
 */
using System.Collections.Generic;
using System.Linq;
using NWaves.Filters.Base;

internal sealed class ReciprocalSequence : FirFilter
{
    private readonly int _recordCount;

    public ReciprocalSequence(int recordCount = 9) : base(GenerateWeights(recordCount))
    {
        _recordCount = recordCount;
    }

    public int GetLength() => _recordCount;

    private static IEnumerable<float> GenerateWeights(int recordCount)
    {
        var weight = 1f;
        var total = (float)recordCount;
        // For the default 9, each weight is 1/9 ≈ 0.111, so the taps sum to 1 and the output
        // averages the last nine samples.
        var weightRecord = weight / total;
        var recordCountEnum = Enumerable.Repeat(weightRecord, recordCount);

        return recordCountEnum;
    }
}
