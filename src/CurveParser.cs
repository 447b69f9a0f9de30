using UnitsNet;

internal static class CurveParser
{
	/// <summary>
	/// Analyses a transient capture into a CurveResult on request.Result: the levels and overshoot come
	/// from the voltage series, the load step's edges from the current series' crossings of its
	/// mid level, the extremes from the voltage between the load being applied and the capture's end.
	/// </summary>
	public static void ExtractCurves(ActionRequest request, IBulkProcessor[] processors)
	{
		DataSeries2[] series = request.GetSeries(processors);
		DataSeries2 voltage = series[1];
		int[] edges = ArrayOps.FindMedianCrossings(series[0], 1, true);
		int start = edges.Length > 0 ? edges[0] : 0;
		var (min, max) = ArrayOps.FindExtremePairInWindow(series, series[0].IndexToDuration(series[0].GetLength()), start, out int minIndex, out int maxIndex);
		request.Result = new CurveResult
		{
			unm = (minIndex, maxIndex),
			uni = (ElectricPotential.FromVolts(min), ElectricPotential.FromVolts(max)),
			RestingLevel = ElectricPotential.FromVolts(voltage.LowerLimit),
			LoadedLevel = ElectricPotential.FromVolts(voltage.UpperLimit),
			Overshoot = voltage.UpperRatio,
			Undershoot = voltage.LowerRatio,
			FallTime = ArrayOps.MeasureSustainedDuration(voltage, CurveKind.Negative),
			RiseTime = ArrayOps.MeasureSustainedDuration(voltage, CurveKind.Positive)
		};
	}
}
