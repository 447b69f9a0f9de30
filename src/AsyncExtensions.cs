/*
 * Forwards an async action to whichever of two handler interfaces the bus implements. The pipeline
 * is tried first when the bus is both. A bus that is neither gets an already completed task.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;

#nullable enable

[EditorBrowsable(EditorBrowsableState.Never)]
internal static class AsyncExtensions
{
	[DebuggerStepThrough]
	public static Task InvokeAsync(this IEventBus bus, Func<ItemContext, Task> action)
	{
		IRequestPipeline? pipeline = bus as IRequestPipeline;
		ISession? session = bus as ISession;
		if (pipeline != null)
		{
			return pipeline.InvokeAsync(action);
		}

		if (session != null)
		{
			return session.InvokeAsync(action);
		}

		return Task.CompletedTask;
	}
}
