/*
 * Stream-like status: optional length and checksum, read and write ability, completion, and a read
 * count.
 */
#pragma warning disable
internal interface INullableSource
{
    global::System.Nullable<long> GetLength();

    bool CanRead();

    bool CanWrite();

    bool IsCompleted();

    global::System.Nullable<uint> GetChecksum();

    int ReadCount();
}
#pragma warning restore
