/*
 * Static helpers that scan a DataSeries2 sample by sample through its indexer, GetLength, its
 * limit and bound properties and its index/duration conversions. They find the most common rounded
 * value on one side of the 50% range value, peak and local-peak positions, alternating crossings
 * of the 50% limit value, how long the signal stays in a band, extremes inside time windows, and
 * how far the bounds reach past the limits. The methods share no state and need no call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnitsNet;

static class ArrayOps {
    /// <summary>
    /// Passes direction 1, so only samples above the 50% range value are counted.
    /// </summary>
    public static double MostCommonAboveMedian(DataSeries2 data, int digits) {
        DataSeries2 pks = data;
        int maxdf = 1;

        return GetMostCommonValue(pks, digits, maxdf);
    }

    /// <summary>
    /// Passes direction -1, so only samples below the 50% range value are counted.
    /// </summary>
    public static double MostCommonBelowMedian(DataSeries2 data, int digits) {
        DataSeries2 pks = data;
        int maxdf = -1;

        return GetMostCommonValue(pks, digits, maxdf);
    }

    /// <summary>
    /// Gets the most common rounded value on one side of the median, ignoring values beyond three standard deviations
    /// </summary>
    /// <param name="maxdf">Direction flag: 1 looks above the median, -1 below it</param>
    private static double GetMostCommonValue(DataSeries2 data, int digits, int maxdf) {
        // Keys are rounded sample values and values are their counts; the tree keeps keys sorted
        // ascending, so the later scan meets smaller values first and a tie keeps the smallest
        // key.
        C5.TreeDictionary<float, long> dict = new C5.TreeDictionary<float, long>(C5.MemoryType.Normal);
        // mn is the series' 50% range value, the point that divides the two sides.
        float mn = (float)data.ConvertRangeValue(Ratio.FromPercent(50));
        float avg = data.GetValues().Average();
        double sd = EnumerableExtensions2.StandardDeviation(data.GetValues(), value => value);
        for (int i = 0; i < data.GetLength(); i++) {
            float d = data[i];
            // A sample equal to mn compares as zero, so it is skipped in both directions.
            if (d.CompareTo(mn) == maxdf) {
                // The upper three-sigma cut applies only to the below side, while the lower cut on
                // the next test applies to both sides.
                if (maxdf == -1 && avg + sd * 3 < d) {
                    continue;
                }
                if (avg - sd * 3 > d) {
                    continue;
                }
                // Example: d = 3.14159 with digits = 2 is counted under 3.14.
                float fd = (float) System.Math.Round(d, digits);
                // Find loads the stored count for the rounded key into l, and UpdateOrAdd stores l
                // plus one.
                dict.Find(ref fd, out long l);
                dict.UpdateOrAdd(fd, ++l);
            }
        }
        // If no sample passed the filters the dictionary is empty and 0 is returned.
        float most = 0;
        long cnt = 0;
        foreach (C5.KeyValuePair<float, long> kvp in dict) {
            if (kvp.Value > cnt) {
                most = kvp.Key;
                cnt = kvp.Value;
            }
        }
        return most;
    }

    /// <summary>
    /// Searches back from a point over a quarter of the stroke time for the first value below the upper limit band and for the minimum, returning the later of the two
    /// </summary>
    internal static int FindPeakIndex(DataSeries2 data, Duration strokeTime, int start) {
        int index = -1;
        int minIndex = -1;
        float minValue = float.MaxValue;
        // startIndex lies a quarter of strokeTime before start, clamped to 0; the loop walks
        // backwards and stops before reaching it, so startIndex is never examined and start <=
        // startIndex returns -1.
        int startIndex = System.Math.Max(0, data.DurationToIndex(data.IndexToDuration(start) - strokeTime/4));
        // margin is 10% of UpperLimit when UpperLimit equals LowerBound and 5% otherwise; e.g.
        // UpperLimit 2 gives a threshold of 2.2 or 2.1.
        double margin = data.UpperLimit == data.LowerBound ? data.UpperLimit * 0.1 : data.UpperLimit * 0.05;
        float threshold = (float)(data.UpperLimit + margin);
        for (int i = start;i >startIndex; i--) {
            // index keeps the first sample met going backwards, which is the latest one below
            // threshold.
            if(index == -1) {
                if (data[i].CompareTo(threshold) < 0) {
                    index = i;
                }
            }
            // The strict comparison keeps the latest position among equal minima.
            if (minValue > data[i]) {
                minIndex = i;
                minValue = data[i];
            }

        }

        // Returns whichever of the two hits is closer to start, and -1 only when neither was
        // found.
        return System.Math.Max(index, minIndex);
    }

    /// <summary>
    /// Runs the same search as FindPeakIndex.
    /// </summary>
    internal static int FindChangeOverTimeWindowEnd(DataSeries2 data, Duration strokeTime, int start) => FindPeakIndex(data, strokeTime, start);

    /// <summary>
    /// Alternates between upward and downward crossings of the 50% limit value and records the
    /// index just before each one; isFallingEdge true starts with an upward crossing.
    /// </summary>
    public static int[] FindMedianCrossings(DataSeries2 data, int limit, bool isFallingEdge) {
        bool lookForMax = isFallingEdge;
        List<int> pkPts = new List<int>();
        double pct = data.ConvertLimitValue(Ratio.FromPercent(50));
        int lowLimiter = 0, pkCnt = 0;
        for (; lowLimiter + 1 < data.GetLength(); lowLimiter++) {
            bool isDearUp = data[lowLimiter + 1] - data[lowLimiter] > 0;
            if ((lookForMax && isDearUp && data[lowLimiter] < pct &&
                data[lowLimiter + 1] > pct)
                || (!lookForMax && !isDearUp && data[lowLimiter] > pct &&
                data[lowLimiter + 1] < pct)) {
                // A crossing fewer than 3 samples after the last recorded one is ignored and does
                // not flip the direction.
                if (pkPts.Count <= 0 || System.Math.Abs(pkPts[pkPts.Count - 1] - lowLimiter) >= 3) {
                    pkPts.Add(lowLimiter);
                    lookForMax = !lookForMax;
                    // A positive limit stops after limit*2 crossings, e.g. limit 3 gives at most 6
                    // indices; 0 or less scans the whole series.
                    if (limit > 0) {
                        if (++pkCnt >= limit * 2) {
                            return pkPts.ToArray();
                        }
                    }
                }
            }
        }

        return pkPts.ToArray();
    }

    /// <summary>
    /// Records local peaks, meaning an index where the series falls right after rising; equal
    /// neighbours leave lastUp unchanged, so a flat top is reported at its last sample.
    /// </summary>
    public static int[] FindDropIndices(DataSeries2 data) {
        bool lastUp = false;
        List<int> ret = new List<int>();
        for (int i = 0; i < data.GetLength()-1; i++) {
            if (data[i] < data[i + 1]) {
                lastUp = true;
            }else if (data[i] > data[i + 1]) {
                // With LowerLimit 10 the test below keeps peaks of 9 or higher.
                if (lastUp) {
                    // Keep drops above the lower limit or within 10% of it.
                    if (data[i] > data.LowerLimit || System.Math.Abs(data[i] - data.LowerLimit) <= data.LowerLimit * .1) {
                        ret.Add(i);
                    }
                }
                // Any fall clears lastUp, so a second fall in a row is not a peak.
                lastUp = false;
            }
        }
        return ret.ToArray();
    }

    /// <summary>
    /// Returns the time the signal stays in the 20-80% band above the upper limit after entering it from the given side
    /// </summary>
    public static Duration MeasureSustainedDuration(DataSeries2 data, CurveKind direction) {
        // Each counted sample adds one sample period.
        Duration step = data.IndexToDuration(1);
        Duration ret = Duration.Zero;
        float span = data.GetLimitsSpan(), pct;
        // The bands sit at 20% and 80% of the limit span above UpperLimit; e.g. span 10 and
        // UpperLimit 0 give bot 2 and top 8.
        double top = span * .8 + data.UpperLimit;
        double bot = span * .2 + data.UpperLimit;
        bool takeTime = false;
        for (int i = 0; i < data.GetLength(); i++) {
            pct = data[i];
            // Positive: a sample below bot arms the count and resets it, a sample at or above bot
            // adds a step, and the first sample above top is counted and ends the scan; e.g. 1, 3,
            // 5, 9 with the bands above yields three steps.
            if (direction == CurveKind.Positive) {
                if (pct < bot) {
                    takeTime = true;
                }
                if (takeTime && pct >= bot) {
                    ret += step;
                    if (pct > top) {
                        break;
                    }
                } else if (takeTime && pct <= bot) {
                    ret = Duration.Zero;
                }
            } else {
                // Negative mirrors this: a sample above top arms and resets, a sample at or below
                // top counts, and the first sample below bot ends the scan.
                if (pct > top) {
                    takeTime = true;
                }
                if (takeTime && pct <= top) {
                    ret += step;
                    if (pct < bot) {
                        break;
                    }
                } else if (takeTime && pct >= top) {
                    ret = Duration.Zero;
                }
            }
        }

        // If the signal never passes the far band, the time counted since the last reset is still
        // returned.
        return ret;
    }

    /// <summary>
    /// Sample positions come from series[0] and values from series[1]; Positive searches for the
    /// smallest value and Negative for the largest, each starting best at the opposite extreme.
    /// </summary>
    public static float FindExtremeInWindow(DataSeries2[] series, CurveKind direction, Duration before, Duration after, int center, out int index) {
        index = -1;
        float best = direction == CurveKind.Positive ? float.MaxValue : float.MinValue;
        int sign = direction == CurveKind.Positive ? -1 : 1;
        DataSeries2 reference = series[0];
        DataSeries2 values = series[1];
        int beforeCount = reference.DurationToIndex(before);
        int from = System.Math.Max(0, center - beforeCount);
        // The end is center plus the after span minus half the before span, capped at the length;
        // e.g. center 100, before 20 samples and after 40 samples scan 80 up to 130.
        double to = System.Math.Min(center + reference.DurationToIndex(after) - 0.5 * beforeCount, reference.GetLength());
        for (int i = from; i < to; i++) {
            float value = values[i];
            if (value.CompareTo(best) == sign) {
                index = i;
                best = value;
            }
        }
        // An empty window returns 0 with index -1.
        if (index != -1) {
            return best;
        }
        return 0f;
    }

    /// <summary>
    /// Finds the minimum from start over length, then searches for the maximum only from the
    /// minimum's index onward, so the maximum never comes before it; a side with no hit returns 0
    /// and index -1.
    /// </summary>
    public static ValueTuple<float, float> FindExtremePairInWindow(DataSeries2[] series, Duration length, int start, out int minIndex, out int maxIndex) {
        minIndex = -1;
        maxIndex = -1;
        float min = float.MaxValue;
        float max = float.MinValue;
        DataSeries2 reference = series[0];
        DataSeries2 values = series[1];
        Duration startTime = reference.IndexToDuration(start);
        // end comes from turning start's time plus length back into an index.
        int end = reference.DurationToIndex(startTime + length);
        for (int i = start; i < System.Math.Min(end, reference.GetLength()); i++) {
            float value = values[i];
            if (value.CompareTo(min) == -1) {
                minIndex = i;
                min = value;
            }
        }
        for (int i = System.Math.Max(minIndex, start); i < System.Math.Min(end, reference.GetLength()); i++) {
            float value = values[i];
            if (value.CompareTo(max) == 1) {
                maxIndex = i;
                max = value;
            }
        }
        return new ValueTuple<float, float>(minIndex == -1 ? 0f : min, maxIndex == -1 ? 0f : max);
    }

    /// <summary>
    /// Returns how far the bounds reach past the limits in the given direction, as a share of the limit span
    /// </summary>
    public static Ratio CalculatePercentChange(DataSeries2 data, CurveKind direction) {
        // A zero span returns zero rather than dividing by it.
        if (data.GetLimitsSpan() == 0f) {
            return Ratio.Zero;
        }
        switch (direction) {
        case CurveKind.Positive:
            // Example: UpperBound 12, LowerLimit 0 and a span of 10 give 120%.
            return Ratio.FromPercent(100f * ((data.UpperBound - data.LowerLimit) / data.GetLimitsSpan()));
        case CurveKind.Negative:
            return Ratio.FromPercent(100f * ((data.UpperLimit - data.LowerBound) / data.GetLimitsSpan()));
        // Any other direction throws ArgumentException.
        default:
            throw new System.ArgumentException(StringResolver.GetString(-1079746079), StringResolver.GetString(-1079746153));
        }
    }
}
