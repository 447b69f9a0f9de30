/*
 * Request pipeline joining IWorkflowHost and IMessageChannel with du; Send returns a Bucket and
 * Run callbacks receive an ItemContext.
 */
using System;
using System.Threading.Tasks;

internal interface IRequestPipeline : IWorkflowHost, IMessageChannel, du
{
	Bucket Send(ErrorTarget p0, RequestOptions p1, ItemContext p2);

	/// <summary>
	/// The callback's result becomes the return value, sync or async.
	/// </summary>
	T Run<T>(Func<ItemContext, T> p0);

	Task RunAsync(Func<ItemContext, Task> p0);

	Task<T> RunAsync<T>(Func<ItemContext, Task<T>> p0);
}
