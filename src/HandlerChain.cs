/*
 * Passes content to a list of handlers, but only when the current log level allows content of that
 * size. The level is read from the provider on every call, so changes take effect at once. The
 * first handler that gives a usable result ends the search. A warning is logged when nothing is
 * returned and the length is known.
 */
#nullable enable
using System;
using System.Collections.Generic;

internal sealed class HandlerChain : IHandler
{
    private readonly Context2 _context;
    private readonly Func<LogLevel2> _levelProvider;
    private readonly IEnumerable<IHandler> _handlers;

    public HandlerChain(IEnumerable<IHandler> handlers, Context2 context, Func<LogLevel2> levelProvider)
    {
        _handlers = handlers ?? throw new ArgumentNullException(StringResolver.GetString(-1079657987));
        _context = context ?? throw new ArgumentNullException(StringResolver.GetString(-1079657998));
        _levelProvider = levelProvider ?? throw new ArgumentNullException(StringResolver.GetString(-1079658105));
    }

    internal IEnumerable<IHandler> GetHandlers()
    {
        return _handlers;
    }

    public object? Dispatch(IStreamContent content)
    {
        // Null content returns null before the level is read.
        if (CoreExtensions.IsNull(content))
        {
            return null;
        }

        LogLevel2 level = _levelProvider();
        bool shouldDispatch;
        switch (level)
        {
            case LogLevel2.Off:
                LoggerExtensions.WriteVerbose(_context, StringResolver.GetString(-1079658157));
                return null;
            case LogLevel2.Small:
                // ContentLength is nullable, and a comparison with null is false. Content of
                // unknown length is therefore passed on only at All.
                shouldDispatch = content.ContentLength() < 1000L;
                break;
            case LogLevel2.Medium:
                shouldDispatch = content.ContentLength() < 10000L;
                break;
            case LogLevel2.All:
                shouldDispatch = true;
                break;
            default:
                // A level value that is not listed is treated as a refusal.
                shouldDispatch = false;
                break;
        }

        if (shouldDispatch)
        {
            LoggerExtensions.WriteVerbose<long?, LogLevel2>(_context, StringResolver.GetString(-1079658084), content.ContentLength(), level);
            foreach (IHandler handler in GetHandlers())
            {
                object? result = handler.Dispatch(content);
                if (result != null)
                {
                    var text = result as string;
                    // A non-string result is accepted. An empty string counts as no answer, and
                    // the next handler is tried.
                    if (text == null || !string.IsNullOrEmpty(text))
                    {
                        return result;
                    }
                }
            }
        }

        // This point is reached both when the content was too large for the level and when no
        // handler answered.
        if (content.ContentLength().HasValue)
        {
            LoggerExtensions.WriteWarning<long?, LogLevel2>(_context, StringResolver.GetString(-1079658229), content.ContentLength(), level);
        }

        return null;
    }
}
