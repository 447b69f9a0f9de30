/*
 * Covariant async cursor: MoveNextAsync advances it and Current reads the item; it can also be
 * closed asynchronously.
 */
using System.Threading.Tasks;

internal interface IAsyncCursor<out T0> : IAsyncCloseable
{
	ValueTask<bool> MoveNextAsync();

	T0 Current { get; }
}
