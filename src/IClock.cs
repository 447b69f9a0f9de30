/*
 * Adds the current time, an optional expiry, an expired check and a default RetryPolicy to the
 * inherited interfaces.
 */
#pragma warning disable
internal interface IClock : INamedSource, IAnnotatable, IKeyValueSink, IContextualLogger
{
    global::System.DateTimeOffset Now();

    global::System.Nullable<global::System.DateTimeOffset> Expiry();

    bool IsExpired();

    RetryPolicy GetDefaultPolicy();
}
#pragma warning restore
