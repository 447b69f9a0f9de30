/*
 * Extension helpers that walk a trace context up to its owning connection state and create or pick
 * child contexts from it. ResolveContainer is the shared step: ResolveFor and GetMostRecent both
 * start there, and it throws when the trace is neither the state itself nor an Item4.
 */
#nullable enable
using System;
using System.ComponentModel;
using System.Linq;

[EditorBrowsable(EditorBrowsableState.Never)]
internal static class ItemExtensions {
    public static ITraceContext CreateChild(this ITraceContext trace, string name, string? label) {
        var child = trace.Child(name);
        child.Label = label;
        return child;
    }

    internal static ITraceContext ResolveFor(this ITraceContext trace, RequestDescriptor descriptor) {
        // The chained casts give null when the container is not a Context or the new child is not
        // an Item4, and both cases fall back to the default sink.
        var item = (trace.ResolveContainer() as Context)?.Child(new LogLevel4?(descriptor.GetSource()),
                                                                trace.GetDefaultLevel(),
                                                                descriptor.GetLabel(),
                                                                descriptor.GetHandler()) as Item4;
        if (item == null) {
            return DefaultSink.GetDefault();
        }

        item.Tag = descriptor.Tag;
        return item;
    }

    public static IConnectionState ResolveContainer(this ITraceContext trace) {
        if (trace is IConnectionState state) {
            return state;
        }

        if (trace is Item4 item) {
            return item.GetState();
        }

        throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079645661), trace, null);
    }

    internal static ITraceContext GetMostRecent(this ITraceContext trace) {
        var state = trace.ResolveContainer();
        // Newest first by Now(), this takes the first child that is unexpired and whose trace id
        // lacks the resolved prefix; with no such child it returns the state itself.
        return state.Children
                    .OrderByDescending(context => context.Now())
                    .FirstOrDefault(context => !context.IsExpired()
                                               && !context.GetTraceId().StartsWith(StringResolver.GetString(-1079645651)))
               ?? state;
    }
}
