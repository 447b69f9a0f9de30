/*
 * Answers outgoing HTTP requests with a locally built 429 response while a stored retry deadline
 * is still in the future. SendAsync reads that deadline atomically and clears it once the clock
 * has passed it. It then forwards the request to the inner handler, and when the server replies
 * 429 it stores a new deadline computed by GetRetryTime. The deadline is kept as UTC ticks shared
 * across concurrent sends, where zero means no deadline is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Message handler that answers requests locally with 429 while a server-advised retry time has not yet passed.
/// </summary>
internal sealed class RetryAfterHandler : DelegatingHandler
{
    private const HttpStatusCode TooManyRequests = (HttpStatusCode)429;

    internal static readonly TimeSpan DefaultRetryDelay = TimeSpan.FromSeconds(60.0);

    private readonly Serializer _clock;
    private long _retryAfterTicks;

    internal RetryAfterHandler(HttpMessageHandler innerHandler, Serializer clock) : base(innerHandler)
    {
        _clock = clock ?? throw new ArgumentNullException(StringResolver.GetString(-1079672728));
    }

    internal long RetryAfterTicks()
    {
        return _retryAfterTicks;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // CompareExchange with equal compare and replacement values acts as an atomic read of the
        // 64-bit field.
        long retryAfter = Interlocked.CompareExchange(ref _retryAfterTicks, 0L, 0L);
        if (retryAfter != 0L)
        {
            if (retryAfter > _clock.Now().UtcTicks)
            {
                return new HttpResponseMessage(TooManyRequests);
            }

            // The deadline has passed, so it is cleared and later calls skip the clock check.
            Interlocked.Exchange(ref _retryAfterTicks, 0L);
        }

        HttpResponseMessage response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        if (response.StatusCode == TooManyRequests)
        {
            DateTimeOffset retryAt = GetRetryTime(response);
            // A newer 429 replaces any earlier deadline instead of extending it.
            Interlocked.Exchange(ref _retryAfterTicks, retryAt.UtcTicks);
        }

        return response;
    }

    /// <summary>
    /// Checks sources in this order: the Retry-After delta (now T plus 30s gives T+30s), then the
    /// Retry-After date, then a header parsed as a count of seconds, and finally DefaultRetryDelay.
    /// </summary>
    private DateTimeOffset GetRetryTime(HttpResponseMessage response)
    {
        if (response.Headers.RetryAfter != null)
        {
            TimeSpan? delta = response.Headers.RetryAfter.Delta;
            if (delta.HasValue)
            {
                return _clock.Now() + delta.GetValueOrDefault();
            }

            DateTimeOffset? date = response.Headers.RetryAfter.Date;
            if (date.HasValue)
            {
                return date.GetValueOrDefault();
            }
        }

        IEnumerable<string> values;
        double seconds;
        if (response.Headers.TryGetValues(StringResolver.GetString(-1079672707), out values)
            && double.TryParse(values.FirstOrDefault(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out seconds))
        {
            // Fractional seconds survive the conversion, so 2.5 seconds becomes 25,000,000 ticks.
            return _clock.Now().AddTicks((long)(seconds * TimeSpan.TicksPerSecond));
        }

        return _clock.Now() + DefaultRetryDelay;
    }
}
