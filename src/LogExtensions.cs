/*
 * Adds null-tolerant extension methods that wrap a log message and its metadata in a ctg and hand
 * it to an IMessageVisitor. Both methods return silently when CoreExtensions.IsNull reports the
 * visitor as null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
internal static class LogExtensions
{
    public static void Log(this IMessageVisitor visitor, string message, string category, string source, IReadOnlyDictionary<string, string> properties, LogSeverity severity)
    {
        if (CoreExtensions.IsNull(visitor))
        {
            return;
        }
        // This overload passes a null timestamp to the full overload.
        Log(visitor, default(DateTimeOffset?), message, category, source, properties, severity);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static void Log(this IMessageVisitor visitor, DateTimeOffset? timestamp, string message, string category, string source, IReadOnlyDictionary<string, string> properties, LogSeverity severity)
    {
        if (CoreExtensions.IsNull(visitor))
        {
            return;
        }
        // The ctg constructor takes source before properties and category, which is a different
        // order from this method's parameters.
        visitor.Visit(new ctg(timestamp, message, source, properties, category, severity));
    }
}
