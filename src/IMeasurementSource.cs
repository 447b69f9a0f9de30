/// <summary>
/// Measurement source with ready and closed checks and a Scale call returning IRangeValues.
/// </summary>
internal interface IMeasurementSource
{
	bool IsReady();

	bool IsClosed();

	IRangeValues Scale(double p0);
}
