/*
 * Disposable asynchronous read source: InitializeAsync reports whether setup succeeded, then
 * ReadLongAsync, ReadIntAsync and ReadMemoryAsync pull a nullable long, an int, or bytes into a
 * caller buffer, each taking a cancellation token. CanSeek and Length describe the source, and
 * Flush completes pending work.
 */
#pragma warning disable
internal interface IAsyncStream : global::System.IDisposable
{
    bool CanSeek();

    global::System.Threading.Tasks.Task<bool> InitializeAsync(global::System.Threading.CancellationToken cancellationToken);

    global::System.Threading.Tasks.Task<global::System.Nullable<long>> ReadLongAsync(global::System.Threading.CancellationToken cancellationToken);

    global::System.Threading.Tasks.Task<int> ReadIntAsync(global::System.Threading.CancellationToken cancellationToken);

    global::System.Threading.Tasks.Task<int> ReadMemoryAsync(global::System.Threading.CancellationToken cancellationToken, global::System.Memory<byte> buffer, bool exact);

    long Length();

    void Flush();
}
#pragma warning restore
