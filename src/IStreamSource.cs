/*
 * Supplies a Stream through each OpenStream call.
 */
#pragma warning disable
internal interface IStreamSource
{
    global::System.IO.Stream OpenStream();
}
#pragma warning restore
