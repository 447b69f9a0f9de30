/*
 * Trace scope: it carries a label, a trace id and an optional severity level, creates named child
 * scopes, and ends through Finish overloads that take a severity, an exception, both, or neither.
 */
#pragma warning disable
internal interface ITraceContext : IClock, INamedSource, IAnnotatable, IKeyValueSink, IContextualLogger
{
    string Label
    {
        get;
        set;
    }

    string GetTraceId();
    void SetTraceId(string traceId);
    /// <summary>
    /// Level is nullable, so callers must handle the case where it has no value.
    /// </summary>
    global::System.Nullable<LogSeverity2> GetLevel();
    void SetLevel(global::System.Nullable<LogSeverity2> level);
    ITraceContext Child(string name);

    void Finish();

    void Finish(LogSeverity2 severity);

    void Finish(global::System.Exception exception, LogSeverity2 severity);

    void Finish(global::System.Exception exception);
}
#pragma warning restore
