/*
 * Disposable asynchronous byte sink: InitializeAsync reports whether setup succeeded,
 * WriteByteAsync and WriteAsync send one byte or a block of bytes, Position reports the current
 * offset, and FlushAsync pushes out pending data. The cancellation token is always the first
 * argument.
 */
#pragma warning disable
internal interface IAudioStream : global::System.IDisposable
{
    global::System.Threading.Tasks.Task<bool> InitializeAsync(global::System.Threading.CancellationToken cancellationToken);

    global::System.Threading.Tasks.Task WriteByteAsync(global::System.Threading.CancellationToken cancellationToken, byte value);

    global::System.Threading.Tasks.Task WriteAsync(global::System.Threading.CancellationToken cancellationToken, global::System.ReadOnlyMemory<byte> buffer);

    long Position();

    global::System.Threading.Tasks.Task FlushAsync(global::System.Threading.CancellationToken cancellationToken);
}
#pragma warning restore
