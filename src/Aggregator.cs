using System.Linq;

internal static class Aggregator
{
	public static float yan(float[] values) => values.Min();

	public static float yao(float[] values) => values.Max();
}
