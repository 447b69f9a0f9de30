/// <summary>
/// Derives coefficients from a cutoff into inherited arrays: aigh[0] = 1, aigh[1] =
/// -exp(-2π·cutoff), aigg[0] = 1 + aigh[1]. The constructor and Reconfigure both recompute them, so
/// a cutoff of 0 gives -1 and 0.
/// </summary>
internal sealed class LowPassFilter : FilterBase2
{
    private double cutoff;

    public LowPassFilter(double cutoff)
    {
        Configure(cutoff);
    }

    public double GetInput()
    {
        return cutoff;
    }

    protected void SetInput(double value)
    {
        cutoff = value;
    }

    private void Configure(double value)
    {
        SetInput(value);
        aigh[0] = 1f;
        aigh[1] = (float)(-System.Math.Exp(-2.0 * System.Math.PI * value));
        aigg[0] = 1f + aigh[1];
    }

    public void Reconfigure(double value)
    {
        Configure(value);
    }
}
