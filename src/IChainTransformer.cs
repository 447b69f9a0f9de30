/// <summary>
/// Transforms one DataSeries into another under an ApplyMode.
/// </summary>
internal interface IChainTransformer
{
	DataSeries Execute(DataSeries p0, ApplyMode p1);
}
