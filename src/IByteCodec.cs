/*
 * Byte-array codec: Encode returns bytes, DecodeInto fills a caller array, and Combine builds one
 * array from two.
 */
#pragma warning disable
internal interface IByteCodec
{
    byte[] Encode(byte[] data);

    void DecodeInto(global::System.ArraySegment<byte> source, byte[] destination);

    byte[] Combine(byte[] first, byte[] second);
}
#pragma warning restore
