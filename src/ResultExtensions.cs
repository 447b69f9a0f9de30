/*
 * Turns exceptions or messages into error targets and hands them to a message channel, records
 * entries, and blocks on or awaits flushes. A send is skipped when the channel is not connected,
 * and the failure and message paths then return Bucket.Empty. Flush timeouts come from options
 * resolved off the channel itself, with the static Default as the fallback.
 */
#nullable enable
using System;
using System.ComponentModel;
using System.Threading.Tasks;

[EditorBrowsable(EditorBrowsableState.Never)]
internal static class ResultExtensions {
    private static Context2? defaultContext;

    public static Bucket ToFailure(this IMessageChannel channel, Exception exception)
    {
        if (!channel.IsConnected())
        {
            return Bucket.Empty;
        }

        return Dispatch(channel, new ErrorTarget(exception));
    }

    public static Bucket WithMessage(this IMessageChannel channel, string message, LogLevel3 level)
    {
        // Blank or whitespace-only messages are dropped in the same way as a disconnected channel.
        if (!channel.IsConnected() || string.IsNullOrWhiteSpace(message))
        {
            return Bucket.Empty;
        }
        ErrorTarget target = new ErrorTarget();
        target.SetMessage((Record)message);
        target.SetLevel(level);

        return Dispatch(channel, target);
    }

    public static void Record(this IMessageChannel channel, Bucket bucket, string name, string description, string? correlationId)
    {
        if (!channel.IsConnected())
        {
            return;
        }

        channel.Send(new SerializedEntry(bucket, correlationId, name, description));
    }

    private static Bucket Dispatch(this IMessageChannel channel, ErrorTarget target)
    {
        // Pipelines go through ErrorDispatcher, and any other channel captures the target directly
        // with no item context.
        if (channel is IRequestPipeline pipeline)
        {
            return ErrorDispatcher.Dispatch(pipeline, target);
        }

        return channel.Capture(target, (ItemContext?)null);
    }

    public static void Wait(this IMessageChannel channel)
    {
        WaitAsync(channel).GetAwaiter().GetResult();
    }

    public static void WaitFor(this IMessageChannel channel, TimeSpan timeout)
    {
        channel.FlushAsync(timeout).GetAwaiter().GetResult();
    }

    public static Task WaitAsync(this IMessageChannel channel)
    {
        // When no options can be resolved, a fresh Context2 supplies its default flush timeout.
        TimeSpan timeout = (ResolveOptions(channel) ?? new Context2()).GetFlushTimeout();
        return channel.FlushAsync(timeout);
    }

    internal static Context2? Default
    {
        get { return defaultContext; }
        set { defaultContext = value; }
    }

    /// <summary>
    /// The checks run in a fixed order, so a channel that is both an options provider and a context
    /// owner uses its provider options; Default is the last fallback and may be null.
    /// </summary>
    internal static Context2? ResolveOptions(this IMessageChannel channel)
    {
        if (channel is IOptionsProvider provider)
        {
            return provider.GetOptions();
        }

        if (channel is IContextOwner owner)
        {
            return owner.GetContext();
        }

        if (channel is ConsoleChannel)
        {
            return ConsoleHost.Options;
        }

        return Default;
    }
}
