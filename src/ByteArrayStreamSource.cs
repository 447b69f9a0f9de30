/*
 * Each OpenStream call returns a new MemoryStream over the same byte array.
 */
using System.IO;

sealed class ByteArrayStreamSource : IStreamSource
{
    private readonly byte[] data;
    public ByteArrayStreamSource(byte[] data)
    {
        this.data = data;
    }

    public System.IO.Stream OpenStream()
    {
        return new MemoryStream(data);
    }
}
