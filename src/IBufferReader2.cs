/*
 * Disposable buffer that reads into and writes from raw memory, tracking read and written counts.
 */
#pragma warning disable
internal interface IBufferReader2 : global::System.IDisposable
{
    int ReadedCount();

    int WrittenCount();

    /// <summary>
    /// The pointer must stay valid for count bytes during the call.
    /// </summary>
    unsafe int ReadInto(byte* buffer, int count);

    unsafe int WriteFrom(byte* buffer, int count, bool flush);
}
#pragma warning restore
