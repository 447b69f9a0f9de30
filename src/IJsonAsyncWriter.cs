/*
 * Disposable JSON writer that adds flush, close and bulk item writing, each in synchronous and
 * asynchronous forms. WriteItems accepts untyped or typed sequences, and the async forms take a
 * cancellation token.
 */
#pragma warning disable
internal interface IJsonAsyncWriter : IJsonWriter, global::System.IDisposable
{
    void Flush();

    global::System.Threading.Tasks.Task FlushAsync();

    /// <summary>
    /// Close and CloseAsync end writing, while Flush and FlushAsync push out pending output without
    /// ending it.
    /// </summary>
    void Close();

    global::System.Threading.Tasks.Task CloseAsync();

    void WriteItems(global::System.Collections.IEnumerable items);

    void WriteItems<T>(global::System.Collections.Generic.IEnumerable<T> items);

    global::System.Threading.Tasks.Task WriteItemsAsync(global::System.Collections.IEnumerable items, global::System.Threading.CancellationToken cancellationToken);

    global::System.Threading.Tasks.Task WriteItemsAsync<T>(global::System.Collections.Generic.IEnumerable<T> items, global::System.Threading.CancellationToken cancellationToken);

    /// <summary>
    /// This overload consumes an asynchronous source of T rather than an in-memory sequence.
    /// </summary>
    global::System.Threading.Tasks.Task WriteItemsAsync<T>(IAsyncSource<T> items, global::System.Threading.CancellationToken cancellationToken);
}
#pragma warning restore
