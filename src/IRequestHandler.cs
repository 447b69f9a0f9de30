/*
 * Turns a connection state and a cancellation token into an IAsyncProcessor.
 */
#pragma warning disable
internal interface IRequestHandler
{
    IAsyncProcessor Handle(IConnectionState connection, global::System.Threading.CancellationToken cancellationToken);
}
#pragma warning restore
