/// <summary>
/// Keeps only the part of each series at one frequency: every series is replaced by its fitted
/// sine (with its offset), so the shown waves are free of noise and other tones. The fit spans the
/// whole capture, so the period count is not needed.
/// </summary>
internal sealed class FrequencyStep : IBulkProcessor
{
	private readonly double hertz;

	public FrequencyStep(double hertz, int periodCount)
	{
		this.hertz = hertz;
	}

	public void Process(ActionRequest request, DataSeries2[] series)
	{
		foreach (DataSeries2 data in series)
		{
			System.Numerics.Complex phasor = SpectralEstimator.FitSine(data, hertz, out double offset);
			double w = 2 * System.Math.PI * hertz / data.GetDimension();
			for (int i = 0; i < data.GetLength(); i++)
				data[i] = (float)(offset + phasor.Real * System.Math.Cos(w * i) - phasor.Imaginary * System.Math.Sin(w * i));
			data.Initialize();
		}
	}
}
