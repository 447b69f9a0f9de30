/*
 * Produces a triangle wave one sample at a time, rising linearly from m_min to m_max over the
 * first half of each period and falling back over the second. The period length in samples is the
 * sample rate divided by frequency. SetPosition and SetFrequency both recompute it and restart the
 * index a quarter period in.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

internal sealed class TriangleOscillator : IModel
{
    #region Fields

    private double m_min;
    private double m_max;
    private double m_frequency;
    private int m_sampleIndex;
    private double m_samplesInPeriod;

    #endregion

    #region Construction

    public TriangleOscillator()
    {
        RegisterSetters(new Dictionary<string, Action<double>>
        {
            { StringResolver.GetString(-1079719348), SetMin },
            { StringResolver.GetString(-1079719335), SetMax },
            { StringResolver.GetString(-1079719473), SetFrequency }
        });

        m_min = -1.0;
        m_max = 1.0;
        m_frequency = 100.0;
    }

    #endregion

    #region Implementation of IModel

    public override float NextSample()
    {
        var positionInPeriod = m_sampleIndex % m_samplesInPeriod;

        // With 480 samples per period, min -1 and max 1, index 120 gives -1 + 2*120*2/480 = 0,
        // which is the midpoint of the rising edge.
        var value = positionInPeriod < m_samplesInPeriod / 2
                        ? m_min + 2 * positionInPeriod * (m_max - m_min) / m_samplesInPeriod
                        : m_max + 2 * (positionInPeriod - m_samplesInPeriod / 2) * (m_min - m_max) / m_samplesInPeriod;

        m_sampleIndex++;
        return (float)value;
    }

    public override void ResetPhase()
    {
        m_sampleIndex = (int)(m_samplesInPeriod / 4);
    }

    public override IModel SetPosition(int sampleRate)
    {
        // For example, sampleRate 48000 at 100 Hz gives 480 samples per period, and the index
        // starts at 120.
        m_samplesInPeriod = sampleRate / m_frequency;
        m_sampleIndex = (int)(m_samplesInPeriod / 4);
        return base.SetPosition(sampleRate);
    }

    protected override DataSeries DescribeParameters()
    {
        Guard.CheckValue(m_frequency, StringResolver.GetString(-1079763846));
        Guard.CheckRange(m_min, m_max, StringResolver.GetString(-1079719638), StringResolver.GetString(-1079719628));
        return base.DescribeParameters();
    }

    private void SetMin(double value)
    {
        m_min = value;
    }

    private void SetMax(double value)
    {
        m_max = value;
    }

    private void SetFrequency(double value)
    {
        m_frequency = value;
        // This step uses the sample rate held by the base class.
        m_samplesInPeriod = GetSampleRate() / m_frequency;
        m_sampleIndex = (int)(m_samplesInPeriod / 4);

    }

    #endregion
}
