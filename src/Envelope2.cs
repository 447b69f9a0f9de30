#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class Envelope2 : IStreamWriter, IDisposable
{
    /// <summary>
    /// Event ID member of the envelope header
    /// </summary>
    private Bucket? _eventId;

    private readonly IReadOnlyDictionary<string, object?> _headers;

    /// <summary>
    /// List of items included in the envelope
    /// </summary>
    private readonly IReadOnlyList<EnvelopeItem> _items;

    private static readonly IReadOnlyDictionary<string, string?> SdkInfo;

    private static readonly IReadOnlyDictionary<string, object?> EmptyHeaders;

    private Envelope2(
        Bucket? eventId,
        IReadOnlyDictionary<string, object?> headers,
        IReadOnlyList<EnvelopeItem> items)
    {
        _eventId = eventId;
        _headers = headers;
        _items = items;
    }

    public IReadOnlyDictionary<string, object?> Headers => _headers;

    /// <summary>
    /// Gets the items in the envelope
    /// </summary>
    public IReadOnlyList<EnvelopeItem> GetItems() => _items;

    public Bucket? GetEventId()
    {
        var logger = ConsoleHost.Current?.GetLogger();
        return ResolveEventId(logger);
    }

    internal Bucket? ResolveEventId(ILogWriter? logger)
    {
        if (_eventId.HasValue)
        {
            return _eventId;
        }

        // Event IDs in the header are parsed once and cached in _eventId, so later calls return
        // the same value without looking the header up again. A missing key gives null without
        // logging; each unreadable case below logs an error and returns null.
        if (!Headers.TryGetValue(StringResolver.GetString(-1079644115), out var raw))
        {
            return null;
        }

        if (raw is null)
        {
            if (logger != null)
            {
                LoggerExtensions.WriteError(logger, StringResolver.GetString(-1079644098), null);
            }

            return null;
        }

        var guidString = raw as string;
        if (guidString == null)
        {
            if (logger != null)
            {
                LoggerExtensions.WriteError(logger, string.Format(StringResolver.GetString(-1079642176), raw.GetType()), null);
            }

            return null;
        }

        if (!Guid.TryParse(guidString, out var guid))
        {
            if (logger != null)
            {
                LoggerExtensions.WriteError(logger, string.Format(StringResolver.GetString(-1079642126), raw), null);
            }

            return null;
        }

        // An all-zero GUID parses but is kept as Bucket.Empty, so it is cached and returned,
        // unlike the other failures, which return null every time.
        if (guid == Guid.Empty)
        {
            if (logger != null)
            {
                LoggerExtensions.WriteError(logger, StringResolver.GetString(-1079642199), null);
            }

            _eventId = Bucket.Empty;

            return _eventId;
        }

        _eventId = new Bucket(guid);

        return _eventId;
    }

    public Task WriteAsync(
        Stream stream,
        ILogWriter? logger,
        CancellationToken cancellationToken = default)
    {
        return SerializeItemsAsync(stream, logger, Defaults.JsonSerializer, cancellationToken);
    }

    internal async Task SerializeItemsAsync(
        Stream stream,
        ILogWriter? logger,
        Serializer serializer,
        CancellationToken cancellationToken)
    {
        // Layout is the header, a newline, then each item followed by its own newline.
        // DeserializeAsync relies on this line-based layout to find where items start.
        await WriteHeaderAsync(stream, logger, serializer, cancellationToken).ConfigureAwait(false);
        await StreamExtensions.WriteNewLineAsync(stream, cancellationToken).ConfigureAwait(false);

        foreach (var item in GetItems())
        {
            // A failing item is logged and skipped so the remaining items are still written. Bytes
            // the failed item already wrote stay in the stream, possibly without the trailing
            // newline.
            try
            {
                await item.WriteAsync(stream, logger, cancellationToken).ConfigureAwait(false);
                await StreamExtensions.WriteNewLineAsync(stream, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                if (logger != null)
                {
                    LoggerExtensions.WriteWarning(logger, StringResolver.GetString(-1079644033), ex);
                }
            }
        }
    }

    public void Write(Stream stream, ILogWriter? logger)
    {
        SerializeItems(stream, logger, Defaults.JsonSerializer);
    }

    internal void SerializeItems(Stream stream, ILogWriter? logger, Serializer serializer)
    {
        WriteHeader(stream, logger, serializer);
        StreamExtensions.WriteNewLine(stream);

        // Mirrors the asynchronous path item for item; keep both loops in step when changing the
        // layout.
        foreach (var item in GetItems())
        {
            try
            {
                item.Write(stream, logger);
                StreamExtensions.WriteNewLine(stream);
            }
            catch (Exception ex)
            {
                if (logger != null)
                {
                    LoggerExtensions.WriteWarning(logger, StringResolver.GetString(-1079644033), ex);
                }
            }
        }
    }

    public void Dispose()
    {
        // Items own the attachment streams opened in CreateFromSession, so disposing the envelope
        // releases them.
        DisposableExtensions.DisposeAll(GetItems());
    }

    private static Dictionary<string, object?> CreateHeaders(Bucket eventId, int extraCapacity)
    {
        // Capacity is the two fixed entries (SDK info and event ID) plus any optional ones, e.g. 2
        // + 1 = 3 when options are present. Ordinal keys make header lookups exact and
        // culture-independent.
        var headers = new Dictionary<string, object?>(2 + extraCapacity, StringComparer.Ordinal);
        headers[StringResolver.GetString(-1079644137)] = SdkInfo;
        // The event ID is stored as a string, which is the only form ResolveEventId accepts when
        // reading it back.
        headers[StringResolver.GetString(-1079644115)] = eventId.ToString();
        return headers;
    }

    private static Dictionary<string, object?> CreateHeaders(Bucket eventId, CacheOptions? options)
    {
        if (options == null)
        {
            return CreateHeaders(eventId, 0);
        }

        var headers = CreateHeaders(eventId, 1);
        headers[StringResolver.GetString(-1079657596)] = options.GetOptions();
        return headers;
    }

    public static Envelope2 CreateFromSession(
        ErrorTarget target,
        ILogWriter? logger,
        IReadOnlyCollection<TransferRequest>? attachments,
        CacheLease? lease)
    {
        var eventId = target.GetId();
        var headers = CreateHeaders(eventId, target.GetCacheOptions());

        // The document item always comes first, ahead of attachments and the lease item.
        var items = new List<EnvelopeItem> { EnvelopeItem.FromDocument(target) };

        if (attachments != null)
        {
            foreach (var attachment in attachments)
            {
                // Null attachments are logged and skipped instead of failing the whole envelope.
                if (CoreExtensions.IsNull(attachment))
                {
                    if (logger != null)
                    {
                        LoggerExtensions.WriteWarning(logger, StringResolver.GetString(-1079642280), null);
                    }

                    continue;
                }

                try
                {
                    var stream = attachment.GetDestination().OpenStream();
                    // Empty attachments are dropped and their stream is disposed here, because no
                    // item takes ownership of it. A non-empty stream passes to the new item and is
                    // released by Dispose.
                    if (StreamExtensions.TryGetLength(stream) != 0L)
                    {
                        items.Add(EnvelopeItem.FromResponse(attachment, stream));
                    }
                    else
                    {
                        stream.Dispose();
                        if (logger != null)
                        {
                            LoggerExtensions.WriteWarning(logger, StringResolver.GetString(-1079642360), attachment.GetPath());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failing to open one attachment only logs it; the envelope is still built
                    // with the remaining items.
                    if (logger != null)
                    {
                        LoggerExtensions.WriteError(logger, StringResolver.GetString(-1079642426), ex, attachment.GetPath());
                    }
                }
            }
        }

        if (lease != null)
        {
            items.Add(EnvelopeItem.FromReader(lease));
        }

        return new Envelope2(eventId, headers, items);
    }

    public static Envelope2 FromTransaction(SerializedEntry entry)
    {
        var eventId = entry.GetOwner();
        var headers = CreateHeaders(eventId, 0);
        var items = new[] { EnvelopeItem.FromBuffer(entry) };
        return new Envelope2(eventId, headers, items);
    }

    public static Envelope2 FromEvent(EventPayload payload)
    {
        var eventId = payload.GetId();
        var headers = CreateHeaders(eventId, payload.Options);

        var items = new List<EnvelopeItem>();
        items.Add(EnvelopeItem.FromText(payload));

        var processor = payload.Processor;
        if (processor != null)
        {
            // The processing task is wrapped unawaited, so its result is taken when the item is
            // written, not when the envelope is created.
            items.Add(EnvelopeItem.FromTask(processor.ProcessAsync(payload)));
        }

        return new Envelope2(eventId, headers, items);
    }

    public static Envelope2 FromUserReport(CacheLease lease)
    {
        var items = new[] { EnvelopeItem.FromReader(lease) };
        // User reports and session updates carry the shared empty headers, so ResolveEventId finds
        // no ID key and returns null.
        return new Envelope2(EmptyHeaders, items);
    }

    internal static Envelope2 FromSessionUpdate(Envelope update)
    {
        var items = new[] { EnvelopeItem.FromValue(update) };
        return new Envelope2(EmptyHeaders, items);
    }

    public static async Task<Envelope2> DeserializeAsync(Stream stream, CancellationToken cancellationToken)
    {
        var headers = await ReadHeaderAsync(stream, cancellationToken).ConfigureAwait(false);
        var items = new List<EnvelopeItem>();

        // Items are read until the position reaches the length, so the stream must support
        // Position and Length. A stream that ends mid-item leaves the failure to
        // EnvelopeItem.CreateFromStreamAsync.
        while (stream.Position < stream.Length)
        {
            var item = await EnvelopeItem.CreateFromStreamAsync(stream, cancellationToken).ConfigureAwait(false);
            items.Add(item);
        }

        return new Envelope2(headers, items);
    }

    internal Envelope2 WithItem(EnvelopeItem item)
    {
        // The item list is copied, so this envelope is left unchanged. The headers dictionary and
        // the cached event ID are shared with the new envelope.
        var items = GetItems().ToList();
        items.Add(item);
        return new Envelope2(_eventId, Headers, items);
    }
}
