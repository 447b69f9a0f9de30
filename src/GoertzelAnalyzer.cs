using System;

using System.Numerics;

internal sealed class GoertzelAnalyzer
{
    private readonly int sampleLength;
    /// <param name="sampleLength">Number of samples used per calculation</param>
    public GoertzelAnalyzer(int sampleLength)
    {
        this.sampleLength=sampleLength;
    }
    /// <summary>The following code performs the Goertzel algorithm on the samples and returns real and imaginary components of the Fourier transform</summary>
    /// <param name="samples">E.g. AD samples</param>
    /// <param name="bin">Which value we should calculate</param>
    public Complex ComputeBin(float[] samples,int bin)
    {
        float previous;
        int index;
        float current;
        float beforePrevious;
        // The coefficient is 2cos(2πk/N); for bin 1 of 4 samples it is 2cos(π/2), which is 0.
        double coefficient=2*Math.Cos(2*Math.PI*bin/sampleLength);
        previous=0;
        beforePrevious=0;
        current=0;
        // Only the first sampleLength values are read, so the array must hold at least that many.
        for(index=0;index<sampleLength;index++)
        {
            current=samples[index]+previous*(float)coefficient-beforePrevious;
            beforePrevious=previous;
            previous=current;
        }
        // Multiplying the last state by e^(i·2πk/N) and subtracting the one before gives the
        // complex value of bin k.
        return Complex.FromPolarCoordinates(1,2*Math.PI*bin/sampleLength)*current-(Complex)beforePrevious;
    }
    /// <summary>The following code performs the Goertzel algorithm on the series' values and returns real and imaginary components of the Fourier transform</summary>
    /// <param name="series">E.g. AD samples</param>
    /// <param name="bin">Which value we should calculate</param>
    public Complex ComputeBin(DataSeries series,int bin)
    {
        return ComputeBin(series.GetValues(),bin);
    }
}
