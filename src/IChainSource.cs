/// <summary>
/// Source that reports a count and returns the current DataSeries link.
/// </summary>
internal interface IChainSource
{
	int GetCount();

	DataSeries CurrentLink();
}
