/*
 * Wraps a numeric series and derives extra figures from it, including a value range with its start
 * and end indices, two most-common levels, and two percent-change ratios. Every constructor passes
 * its arguments to the base class and then calls Initialize, so these figures are filled in when
 * construction finishes. Time conversions treat the dimension as samples per second. The slice
 * indexer and ComputeDerivative build new series with the same dimension.
 */
using System;
using System.Collections.Generic;

public sealed class DataSeries2 : DataSeries {
    public int StartIndex;
    public int EndIndex;
    public float LowerBound;
    public float UpperBound;
    public float LowerLimit;
    public float UpperLimit;
    public UnitsNet.Ratio LowerRatio;
    public UnitsNet.Ratio UpperRatio;
    public DataSeries2(int dimension, IEnumerable<float> values) : base(dimension, values) {
        Initialize();
    }
    public DataSeries2(int dimension, float[] values, bool copy = false) : base(dimension, values, copy) {
        Initialize();
    }
    public DataSeries2(int dimension, IEnumerable<int> values, float scale = 1f) : base(dimension, values, scale) {
        Initialize();
    }
    /// <summary>
    /// The values are not resampled; this just returns the base length.
    /// </summary>
    public int TryGetResampledLen() => GetLength();
    public UnitsNet.Duration GetSampleTimeInData(int index) => IndexToDuration(index);
    public int GetSampleNumInDataRange(UnitsNet.Duration duration) => DurationToIndex(duration);
    public float GetBoundsSpan() {
        return UpperBound - LowerBound;
    }
    public float GetLimitsSpan() {
        return LowerLimit - UpperLimit;
    }
    /// <summary>
    /// Maps a fraction linearly from LowerBound to UpperBound, e.g. bounds 10..30 with a fraction
    /// of 0.25 gives 15.
    /// </summary>
    public double ConvertRangeValue(UnitsNet.Ratio ratio) {
        return (UpperBound - LowerBound) * ratio.DecimalFractions + LowerBound;
    }
    /// <summary>
    /// Maps a fraction starting from UpperLimit at 0 and reaching LowerLimit at 1.
    /// </summary>
    public double ConvertLimitValue(UnitsNet.Ratio ratio) {
        return (LowerLimit - UpperLimit) * ratio.DecimalFractions + UpperLimit;
    }
    public UnitsNet.Duration IndexToDuration(int index) {
        // The index is cast to float before dividing so it is not integer division, e.g. index 250
        // with dimension 100 gives 2.5 s.
        return UnitsNet.Duration.FromSeconds((float)index / GetDimension());
    }
    public int DurationToIndex(UnitsNet.Duration duration) {
        // The cast truncates toward zero, e.g. 2.509 s at dimension 100 gives 250.9, which becomes
        // 250.
        return (int)(GetDimension() * duration.Seconds);
    }
    [System.Runtime.CompilerServices.IndexerName("Slice")]
    public DataSeries2 this[int length, int end] {
        get {
            // The copy position is end - length, so the slice ends just before end, e.g. length 3
            // and end 10 gives 7.
            return new DataSeries2(GetDimension(), ArrayCopier.CopyRange(GetValues(), end - length, length, 0), false);
        }
    }
    public void Initialize() {
        // FindRange writes StartIndex and EndIndex through its out parameters while it returns the
        // low and high values.
        System.ValueTuple<float, float> range = SampleStatistics.FindRange(this, out StartIndex, out EndIndex, 0, -1);
        LowerBound = range.Item1;
        UpperBound = range.Item2;
        LowerLimit = (float)ArrayOps.MostCommonAboveMedian(this, 3);
        UpperLimit = (float)ArrayOps.MostCommonBelowMedian(this, 3);
        // A failure while computing the ratios is logged and swallowed, so construction still
        // succeeds. A ratio that was not assigned keeps its previous value.
        try {
            LowerRatio = ArrayOps.CalculatePercentChange(this, CurveKind.Lower);
            UpperRatio = ArrayOps.CalculatePercentChange(this, CurveKind.Upper);
        }
        catch (Exception ex) {
            Logger.IgnoreException(ex);
        }
    }
    public DataSeries ComputeDerivative(float scale) {
        DataSeries derivative = new(GetDimension(), GetLength(), 0f);
        for (int i = 0; i < GetLength() - 1; i++) {
            // A forward difference is scaled by the dimension to get a per-second rate, e.g.
            // values 1 then 3 at dimension 100 give 200 × scale. The loop stops one element early,
            // so the last element is never written here.
            derivative[i] = (GetValues()[i + 1] - GetValues()[i]) * GetDimension() * scale;
        }
        return derivative;
    }
}
