internal sealed class ByteSequenceMatcher : StreamCodec
{
    private readonly CompressionLevel3 level;

    /// <summary>
    /// The first base argument is false and the last is 0; bufferSize is passed on unchanged.
    /// </summary>
    public ByteSequenceMatcher(CompressionLevel3 level, int bufferSize) : base(false, bufferSize, 0)
    {
        this.level = level;
    }

    protected override unsafe int Transform(byte* source, int sourceLength, byte* destination, int destinationLength)
    {
        // Each block is handed to native code together with the level fixed at construction.
        return NativeInterop.CompareBytesMode(source, sourceLength, destination, destinationLength, level);
    }

    protected override unsafe int Finish(byte* destination, int destinationLength)
    {
        // Returning 0 means no trailing bytes are written when the stream finishes.
        return 0;
    }
}
