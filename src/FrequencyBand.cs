/// <summary>
/// Band-pass filter whose order is recovered from the coefficient count, so it cannot go stale.
/// </summary>
internal sealed class FrequencyBand : BaseFilter
{
    private double lowCutoff;
    private double highCutoff;

    public FrequencyBand(double lowCutoff, double highCutoff, int order) : base(Design(lowCutoff, highCutoff, order))
    {
        SetLowCutoff(lowCutoff);
        SetHighCutoff(highCutoff);
    }

    public double GetLowCutoff() => lowCutoff;

    private void SetLowCutoff(double value) => lowCutoff = value;

    public double GetHighCutoff() => highCutoff;

    private void SetHighCutoff(double value) => highCutoff = value;

    /// <summary>
    /// Example: 9 coefficients give (9-1)/2 = 4.
    /// </summary>
    public int GetOrder() => (Coefficients.Length - 1) / 2;

    private static TransferFunction Design(double lowCutoff, double highCutoff, int order)
    {
        return FilterFactory.CreateBandPass(lowCutoff, highCutoff, NumericConverter.FromInt(order), null);
    }

    public void Retune(double lowCutoff, double highCutoff)
    {
        SetLowCutoff(lowCutoff);
        SetHighCutoff(highCutoff);
        // Keeps the current order and redesigns with new cutoffs; the cutoffs are stored before
        // the redesign runs.
        SetTransferFunction(Design(lowCutoff, highCutoff, (Coefficients.Length - 1) / 2));
    }
}
