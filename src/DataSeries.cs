using System.Collections.Generic;
using NWaves.Signals;

/// <summary>
/// A sampled signal: its sampling rate (the dimension, in samples per second) and its values.
/// NWaves' DiscreteSignal holds both; this gives its members the names the callers use.
/// </summary>
public class DataSeries : DiscreteSignal
{
	public DataSeries(int dimension, float[] values, bool copy = false) : base(dimension, values, copy)
	{
	}

	public DataSeries(int dimension, IEnumerable<float> values) : base(dimension, values)
	{
	}

	public DataSeries(int dimension, int length, float value = 0f) : base(dimension, length, value)
	{
	}

	public DataSeries(int dimension, IEnumerable<int> values, float scale = 1f) : base(dimension, values, scale)
	{
	}

	public int GetDimension() => SamplingRate;

	public float[] GetValues() => Samples;

	public int GetLength() => Length;
}
