using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Modifies HTTP requests and logs responses.
/// </summary>
internal sealed partial class RequestLoggingHandler : DelegatingHandler
{
    private readonly IWorkflowHost host;
    private readonly Context2 context;
    private readonly sk monitor;

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestLoggingHandler"/> class.
    /// </summary>
    /// <param name="host">
    /// The <see cref="IWorkflowHost"/> implementation.
    /// <c>null</c> is acceptable.
    /// </param>
    /// <param name="session">
    /// The context of the current requests. Permitted to be <c>null</c>.
    /// </param>
    internal RequestLoggingHandler(IWorkflowHost host, Context2 session, HttpMessageHandler handler = null, sk monitor = null)
    {
        // With no host, a default host is used, so host is never null after this line; a session
        // is resolved from that host when none is given.
        this.host = host ?? iv.gxe;
        context = session ?? ResultExtensions.ResolveOptions(this.host);
        this.monitor = monitor;

        if (handler != null) { InnerHandler = handler; }
        // A monitor is created only when none was passed and a context exists; with neither,
        // monitor stays null and response monitoring is skipped.
        if (this.monitor == null && context != null) { this.monitor = new ii(this.host, context); }
    }

    /// <inheritdoc />
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
    {
        // Prepared before sending so the trace covers the full request; on failure the exception
        // goes to the trace and is rethrown unchanged.
        var (trace, method, path) = PrepareRequest(request);

        try
        {
            var message = await SendCoreAsync(request, token).ConfigureAwait(false);

            ReportResponse(message, trace, method, path);
            return message;
        }
        catch (Exception ex)
        {
            trace?.__ne7371d410aafedde74a9eb8d(ex);
            throw;
        }
    }

    private (ITraceContext trace, string method, string path) PrepareRequest(HttpRequestMessage message)
    {
        // Falls back to a plain HttpClientHandler so a handler built without an inner handler can
        // still send.
        if (InnerHandler == null) { InnerHandler = new HttpClientHandler(); }

        string method = message.Method.Method.ToUpperInvariant();
        string path = message.RequestUri?.ToString() ?? string.Empty;

        // With no context, routed is null and headers are added anyway; they are skipped only when
        // the route check returns false.
        bool? routed = context != null ? cdu.zzk(context.amsl, path) : (bool?)null;

        if (!routed.HasValue || routed.GetValueOrDefault())
        {
            AddPolicyHeader(message);
            xua(message);
        }

        // A trace is opened only when the host reports a current state, named from the upper-cased
        // method and the full URI.
        var current = host.CurrentState();
        ITraceContext trace = current == null
            ? null
            : ItemExtensions.ResolveFor(current, StringResolver.GetString(-1079647592), method + StringResolver.GetString(-1079765232) + path);

        return (trace, method, path);
    }

    private void ReportResponse(HttpResponseMessage message, ITraceContext trace, string method, string path)
    {
        var properties = new Dictionary<string, string>
                  {
                      { StringResolver.GetString(-1079641607), path }, { StringResolver.GetString(-1079686664), method }
                  };

        properties.Add(StringResolver.GetString(-1079641387), ((int)message.StatusCode).ToString());

        // Logged for every response, whatever its status code.
        ErrorDispatcher.vmh(host, string.Empty, StringResolver.GetString(-1079647578), StringResolver.GetString(-1079647578), properties, LogSeverity.Info);
        monitor?.__na7dffe5d66be7387fa2f1432(message);

        var status = StatusMapping.FromHttpStatusCode(message.StatusCode);

        trace?.__ne7371d410aafedde74a9eb8d(status);
    }

    private void AddPolicyHeader(HttpRequestMessage message)
    {
        // An existing header is left as is, so a policy the caller set is never overwritten.
        if (!message.Headers.Contains(StringResolver.GetString(-1079647557)))
        {
            var policy = host.Context();
            if (policy != null) { message.Headers.Add(StringResolver.GetString(-1079647557), policy.ToString()); }
        }
    }

    private Task<HttpResponseMessage> SendCoreAsync(HttpRequestMessage request, CancellationToken ct)
    {
        return base.SendAsync(request, ct);
    }
}

internal static class SignalExtensions
{
    /// <summary>
    /// Copies the preprocessed values to given arrays.
    /// </summary>
    /// <param name="pre">The preprocesser to use.</param>
    /// <param name="source">
    /// The arrays of values to preprocess.
    /// </param>
    /// <param name="destination">
    /// The values after preprocess.
    /// </param>
    /// <param name="count">
    /// The length of array to fill.
    /// If <c>0</c>,
    /// then the length of <paramref name="source"/> will be assumed.
    /// </param>
    /// <param name="sourceOffset">
    /// The index of <paramref name="source"/> to begin at (i.e. reading index).
    /// </param>
    /// <param name="destinationOffset">
    /// The index of <paramref name="destination"/> to begin at (i.e. writing index).
    /// </param>
    /// <remarks>
    /// Will preprocess the given values
    /// and store the results in the given arrays.
    ///
    /// This method handles scaling.
    /// </remarks>
    public static void ApplyToSamples(this IScalable pre,
        float[] source,
        float[] destination,
        int count,
        int sourceOffset,
        int destinationOffset)
    {
        // A count of zero or less means reading from sourceOffset to the end of the source.
        if (count <= 0)
        {
            count = source.Length - sourceOffset;
        }

        // maximum is the end index to read up to, not a length, e.g. offset 4 with count 10 reads
        // source[4] to source[13].
        int maximum = sourceOffset + count;

        var si = sourceOffset;
        var di = destinationOffset;
        while (si < maximum)
        {
            destination[di] = pre.Scale(source[si]);
            ++si;
            ++di;
        }
    }

    /// <param name="pre">The pre.</param>
    /// <param name="t">The t.</param>
    /// <remarks>
    /// Scales the elements in the given tensor.
    /// </remarks>
    public static DataSeries ApplyToComplex(this IScalable pre, DataSeries t)
    {
        float[] values = new float[t.GetLength()];
        float[] source = t.GetValues();

        // The loop runs over the source values while values has GetLength() elements; the two are
        // assumed equal.
        for (int i = 0; i < source.Length; i++)
        {
            values[i] = pre.Scale(source[i]);
        }

        return new DataSeries(t.GetDimension(), values, false);
    }

    /// <param name="pre">The pre.</param>
    /// <param name="t">The t.</param>
    /// <remarks>
    /// Scales the elements in the given array, of a tensor.
    /// </remarks>
    public static double[] ApplyToDoubles(this IScalarFilter pre, double[] t)
    {
        double[] output = new double[t.Length];

        for (int i = 0; i < t.Length; ++i)
        {
            output[i] = pre.Apply(t[i]);
        }

        return output;
    }

    /// <summary>
    /// Computes the inverse of the largest magnitude of the processed impulse response.
    /// </summary>
    /// <param name="pre">The pre.</param>
    /// <param name="size">The length of the impulse.</param>
    public static float ComputeInverseMaxMagnitude(this IScalable pre, int size)
    {
        float[] samples = DataSeries.CreateImpulse(size, 1).GetValues().Select(v => pre.Scale(v)).ToArray();
        // A real FFT of size n yields n/2+1 bins, e.g. 8 samples give 5 magnitudes.
        float[] magnitudes = new float[size / 2 + 1];
        RealFft fft = new RealFft(size);
        fft.Magnitude(samples, magnitudes, false);
        // If every magnitude is zero, this returns float infinity.
        return 1f / magnitudes.Max(m => Math.Abs(m));
    }

    /// <summary>
    /// Processes the elements of the given tensor and multiplies them by <paramref name="scale"/>.
    /// </summary>
    public static DataSeries ScaleSpectrum(this IScalable pre, DataSeries t, float scale)
    {
        IEnumerable<float> values = t.GetValues().Select(v => scale * pre.Scale(v));
        return new DataSeries(t.GetDimension(), values);
    }

    /// <summary>
    /// Processes a single value and multiplies it by <paramref name="factor"/>.
    /// </summary>
    public static float ScaleValue(this IScalable pre, float value, float factor)
    {
        return factor * pre.Scale(value);
    }
}

internal abstract class TypedExceptionHandler<TException> : IErrorHandler where TException : Exception
{
    protected internal abstract void HandleException(TException exception, ErrorTarget veto);

    /// <inheritdoc />
    public void OnError(Exception exception, ErrorTarget veto)
    {
        // Errors of any other type are ignored without a call.
        if (exception is TException t)
        {
            HandleException(t, veto);
        }
    }
}
