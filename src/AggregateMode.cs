/// <summary>
/// Which voltage of each pulse SerializedSignal.Aggregate reads: Nominal the first of the pair, Span
/// the second.
/// </summary>
public enum AggregateMode
{
	Nominal,
	Span
}
