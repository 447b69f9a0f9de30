/// <summary>
/// Readable source that builds an ISkipping from two int arguments.
/// </summary>
internal interface IMatrixFactory<T0, T1> : IReadable<T0>
{
	ISkipping<T0, T1> Build(int p0, int p1);
}
