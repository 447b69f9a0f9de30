internal sealed class SmoothingFilter6 : BaseFilter
{
	private double alpha;

	private double amp;

	private double slopeExponent;

	public SmoothingFilter6(double alpha, double amp, int maxLag, double slopeExponent = 0.1)
		: base(Generate(alpha, amp, maxLag, slopeExponent))
	{
		SetAlpha(alpha);
		SetAmp(amp);
		SetSlopeExponent(slopeExponent);
	}

	public double GetMean()
	{
		return alpha;
	}

	private void SetAlpha(double value)
	{
		alpha = value;
	}

	public double GetSpread()
	{
		return amp;
	}

	private void SetAmp(double value)
	{
		amp = value;
	}

	public double GetSmoothing()
	{
		return slopeExponent;
	}

	private void SetSlopeExponent(double value)
	{
		slopeExponent = value;
	}

	public int GetHalfWidth()
	{
		return (this.coefficients.Length - 1) / 2;
	}

	private static TransferFunction Generate(double alpha, double amp, int maxLag, double slopeExponent)
	{
		return FilterFactory.Create(alpha, amp, FilterDesign2.ComputeChebyshevPoles(maxLag, slopeExponent), null);
	}

	public void Reconfigure(double alpha, double amp, double slopeExponent)
	{
		SetAlpha(alpha);
		SetAmp(amp);
		SetSlopeExponent(slopeExponent);
		SetTransferFunction(Generate(alpha, amp, (this.coefficients.Length - 1) / 2, slopeExponent));
	}
}
