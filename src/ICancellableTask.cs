/*
 * Task contract hidden from editor browsing: a completion check and a cancellable RunAsync.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

[EditorBrowsable(EditorBrowsableState.Never)]
internal interface ICancellableTask
{
	bool IsCompleted();

	Task RunAsync(CancellationToken p0);
}
