using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

[StructLayout(LayoutKind.Auto)]
internal struct AsyncTaskStateMachineBuilder
{
    private AsyncTaskMethodBuilder builder;
    /// <summary>
    /// Created lazily by GetOrCreateObject and then shared by every caller.
    /// </summary>
    private object syncObject;

    public static AsyncTaskStateMachineBuilder CreateBuilder()
    {
        // Only the inner builder is set; syncObject starts null.
        return new AsyncTaskStateMachineBuilder { builder = AsyncTaskMethodBuilder.Create() };
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
    {
        builder.Start(ref stateMachine);
    }

    public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
        where TAwaiter : INotifyCompletion
        where TStateMachine : IAsyncStateMachine
    {
        builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
    }

    public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
        where TAwaiter : ICriticalNotifyCompletion
        where TStateMachine : IAsyncStateMachine
    {
        builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public void SetResult()
    {
        builder.SetResult();
    }

    internal object GetOrCreateObject()
    {
        object current = syncObject;
        if (current != null)
            return current;

        // When two threads race, the first stored object wins. A null result means this call
        // stored its own object, and syncObject then returns it.
        return Interlocked.CompareExchange(ref syncObject, new object(), null) ?? syncObject;
    }
}
