/*
 * Writes content to a given stream and logs through an ILogWriter, in a blocking form and in an
 * async cancellable form.
 */
#pragma warning disable
internal interface IStreamWriter
{
    global::System.Threading.Tasks.Task WriteAsync(global::System.IO.Stream stream, ILogWriter logWriter, global::System.Threading.CancellationToken cancellationToken);

    void Write(global::System.IO.Stream stream, ILogWriter logWriter);
}
#pragma warning restore
