/*
 * Stateful message-channel host: it dispatches a context and properties into a connection state,
 * reports errors with a trace, and exposes Begin, Finish and Complete lifecycle calls.
 */
#pragma warning disable
internal interface IWorkflowHost : IMessageChannel, IStateful
{
    Bucket Timestamp();

    IConnectionState Dispatch(Context3 context, global::System.Collections.Generic.IReadOnlyDictionary<string, object> properties);

    void ReportError(global::System.Exception exception, ITraceContext trace);

    ITraceContext CurrentState();

    RetryPolicy Context();

    void Begin();

    void Finish();

    void Complete();
}
#pragma warning restore
