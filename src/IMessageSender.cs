/*
 * Forwards an Envelope2 asynchronously; the token can cancel it.
 */
#pragma warning disable
internal interface IMessageSender
{
    global::System.Threading.Tasks.Task ForwardAsync(Envelope2 envelope, global::System.Threading.CancellationToken cancellationToken);
}
#pragma warning restore
