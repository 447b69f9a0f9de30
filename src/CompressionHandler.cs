/*
 * Handler that gzip-compresses each outgoing request body before passing the request to the inner
 * handler. Requests without content pass through unchanged. GzipContent copies the original
 * content headers and then appends a content encoding value from StringResolver.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

sealed class CompressionHandler : DelegatingHandler
{
    private readonly CompressionLevel compressionLevel;

    public CompressionHandler(HttpMessageHandler innerHandler, CompressionLevel level) : base(innerHandler)
    {
        // NoCompression is rejected at construction with InvalidOperationException.
        compressionLevel = level == CompressionLevel.NoCompression ? throw new InvalidOperationException(string.Format(StringResolver.GetString(-1079672680), level)) : level;
    }

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
    {
        if (request.Content != null)
        {
            request.Content = new GzipContent(request.Content, compressionLevel);
        }

        return base.SendAsync(request, cancellationToken);
    }

    internal sealed class GzipContent : HttpContent
    {
        private readonly HttpContent content;
        private readonly CompressionLevel level;

        public GzipContent(HttpContent content, CompressionLevel level)
        {
            this.content = content;
            this.level = level;
            foreach (KeyValuePair<string, IEnumerable<string>> header in content.Headers)
            {
                Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            Headers.ContentEncoding.Add(StringResolver.GetString(-1079672701));
        }

        protected override bool TryComputeLength(out long length)
        {
            // The compressed size is not known until the body is written, so returning false
            // leaves Content-Length unset.
            length = -1L;
            return false;
        }

        protected async override Task SerializeToStreamAsync(System.IO.Stream stream, TransportContext context)
        {
            using GZipStream gzip = new(stream, level, true);
            await content.CopyToAsync(gzip).ConfigureAwait(false);
        }
    }
}
