/// <summary>
/// Wraps a single ExceptionBase reader, set once when constructed.
/// </summary>
[Marker]
internal struct ItemCandidate
{
	public readonly ExceptionBase Reader;
	public ItemCandidate(ExceptionBase reader)
	{
		Reader = reader;
	}
}
