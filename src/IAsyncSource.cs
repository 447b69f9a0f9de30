/*
 * Covariant source that hands out an IAsyncCursor for a given CancellationToken.
 */
using System.Threading;

internal interface IAsyncSource<out T0>
{
	IAsyncCursor<T0> GetAsyncEnumerator(CancellationToken p0);
}
