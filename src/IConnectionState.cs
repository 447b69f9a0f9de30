/*
 * Connection state built on many context interfaces. Connection status is a nullable bool, so it
 * can be true, false or null, and Session exposes a trace context.
 */
#pragma warning disable
internal interface IConnectionState : IConnectionBase, IClock, INamedSource, IAnnotatable, IKeyValueSink, IContextualLogger, Context3, ILevelThreshold, IMessageVisitor, ITraceContext
{
    global::System.Nullable<bool> IsConnected();

    void SetConnected(global::System.Nullable<bool> connected);

    ITraceContext Session();
}
#pragma warning restore
