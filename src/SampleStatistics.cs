using System;

internal static class SampleStatistics
{
	/// <summary>
	/// Smallest and largest value from index from up to (not including) to; a negative to means
	/// the end. minIndex and maxIndex give the first place of each.
	/// </summary>
	public static ValueTuple<float, float> FindRange(DataSeries data, out int minIndex, out int maxIndex, int from, int to)
	{
		if (to < 0 || to > data.GetLength())
			to = data.GetLength();
		minIndex = maxIndex = -1;
		float min = float.MaxValue, max = float.MinValue;
		for (int i = from; i < to; i++)
		{
			if (data[i] < min)
			{
				min = data[i];
				minIndex = i;
			}
			if (data[i] > max)
			{
				max = data[i];
				maxIndex = i;
			}
		}
		return minIndex == -1 ? (0f, 0f) : (min, max);
	}
}
