/*
 * Serializes the wrapped record as JSON onto a caller's stream, in synchronous and asynchronous
 * forms that both flush before the writer is disposed.
 */
#nullable enable
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

internal sealed class JsonStreamWriter : IStreamWriter {
    private readonly RecordBase source;

    public JsonStreamWriter(RecordBase source) {
        this.source = source;
    }

    public RecordBase GetSource() {
        return source;
    }

    public async Task WriteAsync(Stream stream, ILogWriter? log, CancellationToken cancellationToken = default) {
        var writer = new Utf8JsonWriter(stream);
        // The writer is disposed asynchronously without resuming on the captured context; only the
        // flush observes the cancellation token, while WriteJson runs synchronously.
        await using (writer.ConfigureAwait(false))
        {
            GetSource().WriteJson(writer, log);
            await writer.FlushAsync(cancellationToken).ConfigureAwait(false);
        }
    }

    public void Write(Stream stream, ILogWriter? log) {
        using var writer = new Utf8JsonWriter(stream);

        GetSource().WriteJson(writer, log);
        writer.Flush();
    }
}
