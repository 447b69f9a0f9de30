/*
 * Holds a signal's time window, per-step voltage pairs with index pairs, and a list of sample
 * indices, and stores them in a binary layout that Write produces and Read consumes in the same
 * order. FindSampleRange turns a step number into a sample range of a DataSeries2 using the stored
 * indices. Aggregate reduces the voltage pairs to one number by a chosen mode.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using UnitsNet;
using UnitsNet.Units;

internal sealed class SerializedSignal : ISerializableRecord
{
    public (Duration SlamDuration, Duration ReturnTravelDuration) TimeWindow;

    public (ElectricPotential freq, ElectricPotential span)[] VoltageSamples;

    public (int start, int end)[]                              IndexPairs;

    public int[] SampleIndices;

    public string ExtensionGuid
    {
        get
        {
            return "{A1FF7C7F-A3D7-4ECE-BDB6-922E49605D1B}";
        }
    }

    public string GetName() => ExtensionGuid;

    public void Read(BinaryReader reader, int num)
    {
        // Layout: two doubles in microseconds, an int count, then per entry two doubles in volts
        // and two ints, then an int count and that many ints.
        TimeWindow = (Duration.FromMicroseconds((QuantityValue)reader.ReadDouble()), Duration.FromMicroseconds((QuantityValue)reader.ReadDouble()));
        var length = reader.ReadInt32();
        VoltageSamples = new (ElectricPotential, ElectricPotential)[length];
        IndexPairs = new (int, int)[length];
        for (var i = 0; i < length; i++)
        {
            VoltageSamples[i] = (ElectricPotential.FromVolts((QuantityValue)reader.ReadDouble()), ElectricPotential.FromVolts((QuantityValue)reader.ReadDouble()));
            IndexPairs[i] = (reader.ReadInt32(), reader.ReadInt32());
        }
        length = reader.ReadInt32();
        SampleIndices = new int[length];
        for (var i = 0; i < length; i++)
        {
            SampleIndices[i] = reader.ReadInt32();
        }
    }

    public void Write(BinaryWriter writer)
    {
        writer.Write(TimeWindow.SlamDuration.Microseconds);
        writer.Write(TimeWindow.ReturnTravelDuration.Microseconds);
        // IndexPairs is read at every voltage index, so both arrays must keep the same length.
        writer.Write(VoltageSamples.Length);
        for (var i = 0; i < VoltageSamples.Length; i++)
        {
            writer.Write(VoltageSamples[i].freq.Volts);
            writer.Write(VoltageSamples[i].span.Volts);
            writer.Write(IndexPairs[i].start);
            writer.Write(IndexPairs[i].end);
        }
        writer.Write(SampleIndices.Length);
        foreach (int o in SampleIndices)
        {
            writer.Write(o);
        }
    }

    public (int start, int end) FindSampleRange(DataSeries2 snapShot, int stepIdx)
    {
        // Each step uses two slots of SampleIndices: step 1 takes slots 2 and 4, and when slot 4
        // is past the end, the range runs to the last resampled sample.
        var start = stepIdx * 2;
        var end = (stepIdx + 1) * 2;
        
        if (end < SampleIndices.Length)
        {
            start = SampleIndices[start];
            end   = SampleIndices[end];
        }
        else
        {
            start = SampleIndices[start];
            end = snapShot.TryGetResampledLen() - 1;
        }

        var duration = Duration.Zero;
        if (SampleIndices.Length > 3)
        {
            duration = snapShot.GetSampleTimeInData(end) - snapShot.GetSampleTimeInData(start);
        }
        var startRunningOutDuration = ArrayOps.FindChangeOverTimeWindowEnd(snapShot, duration, start);
        var endRampLoadTime         = snapShot.GetSampleTimeInData(start - startRunningOutDuration);
        var endIdx = (startRunningOutDuration + snapShot.GetSampleNumInDataRange(duration + endRampLoadTime));
        // The returned start is the value from FindChangeOverTimeWindowEnd, not the sample index
        // read above.
        return (startRunningOutDuration, endIdx);
    }

    public double Aggregate(AggregateMode valueType, ChannelB railForcesType)
    {
        if (VoltageSamples.Length == 0)
        {
            return 0;
        }

        try
        {
            Func<(ElectricPotential freq, ElectricPotential span), double> selector;
            // Nominal reads freq; every other mode reads span.
            switch (valueType)
            {
                case AggregateMode.Nominal:
                    selector = p => p.freq.Volts;
                    break;
                default:
                    selector = p => p.span.Volts;
                    break;
            }

            // Only entries with positive freq count here; DefaultIfEmpty supplies one default pair
            // so Average and Min do not throw on an empty filtered set.
            var ret = railForcesType switch
            {
                ChannelB.MidSlamValue => VoltageSamples.Where(p => p.freq > ElectricPotential.Zero).DefaultIfEmpty().Average(selector),
                ChannelB.Maximum      => VoltageSamples.Where(p => p.freq > ElectricPotential.Zero).DefaultIfEmpty().Min(selector),
                _                     => VoltageSamples.Max(selector)
            };

            return ret;
        }
        catch (Exception ex)
        {
            // A failure in the selectors ends here with 0, the same result as an empty sample set.
            System.Diagnostics.Debugger.Break();
            Logger.IgnoreException(ex);
            return 0;
        }
    }
}
