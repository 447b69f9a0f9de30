/*
 * Extension methods that read an HttpContent body as a JsonElement, either asynchronously or
 * synchronously, or as a string. The body stream is always opened through KeyValueHelper.
 */
#nullable enable
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

internal static class HttpContentExtensions
{
    public static async Task<JsonElement> ReadJsonAsync(this HttpContent content, CancellationToken cancellationToken)
    {
        using var stream = await KeyValueHelper.ReadAsStreamAsync(content, cancellationToken).ConfigureAwait(false);
        using var document = await JsonDocument.ParseAsync(stream, default, cancellationToken).ConfigureAwait(false);

        // The document is disposed when the method returns. Clone gives the caller an element that
        // does not depend on that document.
        return document.RootElement.Clone();
    }

    public static JsonElement ReadJson(this HttpContent content)
    {
        using var stream = KeyValueHelper.ReadAsStream(content, default);
        using var document = JsonDocument.Parse(stream, default);

        return document.RootElement.Clone();
    }

    public static string ReadString(this HttpContent content)
    {
        using var stream = KeyValueHelper.ReadAsStream(content, default);
        using var reader = new StreamReader(stream);

        return reader.ReadToEnd();
    }
}
