/// <summary>
/// Readable source that builds an IQuery from a key.
/// </summary>
internal interface IKeyedSource<T0, T1> : IReadable<T0>
{
	IQuery<T0> Create(T1 p0);
}
