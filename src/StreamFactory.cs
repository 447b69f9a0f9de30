/*
 * Wraps a stream in a compressed or a decoding stream. Each kind has a full overload, which uses a
 * shared default settings object when given null, and a shortcut overload that builds fresh
 * settings and forwards to it.
 */
#nullable enable

using System.IO;

internal static class StreamFactory
{
    public static CompressedStream CreateReader( Stream stream, RuntimeOptions? options, bool leaveOpen )
    {
        if (options == null)
        {
            options = RuntimeOptions.GetInstance();
        }

        // The snapshot is taken once here, but the lambda below reads options again whenever it is
        // invoked.
        var snapshot = StreamExtensions2.BuildSnapshot(options);

        return new CompressedStream(stream, snapshot, source => StreamExtensions2.CreateBoundCallFromOptions(source, options), leaveOpen);
    }

    public static CompressedStream CreateReader( Stream stream, CompressionLevel3 level, int retries, bool leaveOpen )
    {
        var options = new RuntimeOptions();
        options.SetEnabled(true);
        options.SetRetries(retries);
        // This shortcut always enables the options and fixes the buffer at 65536; only the retries
        // and handler level come from the caller.
        options.SetBufferSize(65536);
        options.SetHandler(level);

        return CreateReader(stream, options, leaveOpen);
    }

    public static DecodingStream CreateAsyncReader( Stream stream, SharedIndex? index, bool useAsync, bool leaveOpen )
    {
        if (index == null)
        {
            index = SharedIndex.GetInstance();
        }

        return new DecodingStream(stream, source => StreamExtensions2.CreateWriterFromOptions(source, index), useAsync, leaveOpen);
    }

    public static DecodingStream CreateAsyncReader( Stream stream, int value, bool useAsync, bool leaveOpen )
    {
        var index = new SharedIndex();
        index.SetValue(value);

        return CreateAsyncReader(stream, index, useAsync, leaveOpen);
    }
}
