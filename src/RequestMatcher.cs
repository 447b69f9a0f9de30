using System.Linq;
using UnitsNet;

internal static class RequestMatcher
{
	/// <summary>
	/// Finds the pulses of a pulse-train capture and measures the voltage under each into a
	/// SerializedSignal on request.Result. A pulse runs from a rising to the next
	/// falling crossing of the current's mid level; its pair holds the voltage at its middle and
	/// the lowest voltage within it. Null when the capture holds no whole pulse.
	/// </summary>
	public static SerializedSignal Match(ActionRequest request, IBulkProcessor[] processors)
	{
		DataSeries2[] series = request.GetSeries(processors);
		DataSeries2 current = series[0], voltage = series[1];
		int[] crossings = ArrayOps.FindMedianCrossings(current, 0, true);
		int pulses = crossings.Length / 2;
		if (pulses == 0)
			return null;
		var pairs = Enumerable.Range(0, pulses).Select(i => (crossings[2 * i] + 1, crossings[2 * i + 1] + 1)).ToArray();
		int on = (int)pairs.Average(p => p.Item2 - p.Item1);
		int off = pulses > 1 ? (int)Enumerable.Range(1, pulses - 1).Average(i => pairs[i].Item1 - pairs[i - 1].Item2) : 0;
		var signal = new SerializedSignal
		{
			SampleIndices = crossings,
			IndexPairs = pairs,
			VoltageSamples = pairs.Select(p => (ElectricPotential.FromVolts(voltage[(p.Item1 + p.Item2) / 2]), ElectricPotential.FromVolts(voltage.GetValues().Skip(p.Item1).Take(p.Item2 - p.Item1).Min()))).ToArray(),
			TimeWindow = (current.IndexToDuration(on), current.IndexToDuration(off))
		};
		request.Result = signal;
		return signal;
	}
}
