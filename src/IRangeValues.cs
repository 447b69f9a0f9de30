/// <summary>
/// Range statistics: minimum, maximum, mean and deviation, all as double.
/// </summary>
internal interface IRangeValues
{
	double GetMinimum();

	double GetMaximum();

	double GetMean();

	double GetDeviation();
}
