internal static class NativeInterop
{
    public static bool GetFlag()
    {
        return NativeZlib.GetFlag();
    }

    public static void SetFlag(bool value)
    {
        NativeZlib.SetFlag(value);
    }

    public static int Normalize(int value)
    {
        return NativeZlib.Normalize(value);
    }

    public static unsafe int CompareBytesMode(byte* source, int sourceLength, byte* destination, int destinationCapacity, CompressionLevel3 level)
    {
        if (sourceLength <= 0)
        {
            return 0;
        }

        int result = (int)level < 3
            ? NativeCompressor.EncodeFast(source, destination, sourceLength, destinationCapacity, 1)
            : NativeCompressor.EncodeLevel(source, destination, sourceLength, destinationCapacity, (int)level);

        if (result > 0)
        {
            return result;
        }

        return -1;
    }

    public static unsafe int CompareBytes(byte* source, int sourceLength, byte* destination, int destinationCapacity)
    {
        if (sourceLength <= 0)
        {
            return 0;
        }

        int result = NativeCompressor.Decode(source, destination, sourceLength, destinationCapacity);

        if (result > 0)
        {
            return result;
        }

        return -1;
    }

    public static unsafe int CompareBytes(byte* source, int sourceLength, byte* destination, int destinationCapacity, byte* dictionary, int dictionaryLength)
    {
        if (sourceLength <= 0)
        {
            return 0;
        }

        int result = NativeCompressor.DecodeWithDictionary(source, destination, sourceLength, destinationCapacity, dictionary, dictionaryLength);

        if (result > 0)
        {
            return result;
        }

        return -1;
    }
}
