/// <summary>
/// Pool that rents arrays by an int argument and accepts returned arrays, including null.
/// </summary>
internal interface IBufferPool<T0>
{
	T0[] Rent(int p0);

	void Return(T0[]? p0);
}
