using System;

//  RBJ Cookbook peaking EQ formula for Biquad
internal sealed class PeakingEqFilter : BiquadFilter2
{
    private double _frequency;  // Corner frequency [Hertz]
    private double _q;          // Q factor
    private double _dbGain;     // Gain in dB

    public PeakingEqFilter(double frequency, double Q = 1, double dbGain = 1)
    {
        setParameters(frequency, Q, dbGain);
    }

    //  Corner frequency.
    public double GetFrequency()
    {
        return _frequency;
    }
    protected void SetFrequency(double cornerFrequency)
    {
        _frequency = cornerFrequency;
    }

    //  Q.
    public double GetQuality()
    {
        return _q;
    }
    protected void SetQuality(double q)
    {
        _q = q;
    }

    //  dbGain
    public double GetGainDb()
    {
        return _dbGain;
    }

    protected void SetGainDb(double dbGain)
    {
        _dbGain = dbGain;
    }

    //  Sets the corner frequency, Q and ap gain in db.
    private void setParameters(double frequency, double Q, double dbGain)
    {
        SetFrequency(frequency);
        SetQuality(Q);
        SetGainDb(dbGain);

        // Peaking EQ uses amplitude A = 10^(dB/40); 6 dB gives about 1.41.
        double A = Math.Pow(10, dbGain / 40);
        // Frequency is used directly as angle, so it is expected as a fraction of the sample rate;
        // 0.25 gives w0 = pi/2.
        double w0 = 2 * Math.PI * frequency;
        // Q of zero divides by zero and yields infinite coefficients.
        double alpha = Math.Sin(w0) / (2 * Q);
        double cosw0 = Math.Cos(w0);
        _forward[0] = (float)(1 + alpha * A);
        _forward[1] = (float)(-2 * cosw0);
        _forward[2] = (float)(1 - alpha * A);

        _backward[0] = (float)(1 + alpha / A);
        _backward[1] = (float)(-2 * cosw0);
        _backward[2] = (float)(1 - alpha / A);
        // Coefficients are scaled so the leading backward term becomes one.
        Normalize();
    }

    //  Public set method.
    public void Configure(double frequency, double Q, double dbGain)
    {
        setParameters(frequency, Q, dbGain);
    }
}
