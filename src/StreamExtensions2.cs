// The session file's compressed body is an LZ4 frame. The program names the frame streams and the
// level under its own names; they are K4os.Compression.LZ4's types.
global using CompressionLevel3 = K4os.Compression.LZ4.LZ4Level;
global using CompressedStream = K4os.Compression.LZ4.Streams.LZ4EncoderStream;
global using DecodingStream = K4os.Compression.LZ4.Streams.LZ4DecoderStream;

using K4os.Compression.LZ4.Encoders;
using K4os.Compression.LZ4.Streams;

/// <summary>
/// Builds the frame descriptor and the block encoder or decoder for StreamFactory's streams.
/// </summary>
internal static class StreamExtensions2
{
	public static ILZ4Descriptor BuildSnapshot(RuntimeOptions options)
	{
		return new LZ4Descriptor(options.ContentLength, options.ContentChecksum, options.ChainBlocks, options.BlockChecksum, options.Dictionary, options.BlockSize);
	}

	public static ILZ4Encoder CreateBoundCallFromOptions(ILZ4Descriptor descriptor, RuntimeOptions options)
	{
		return LZ4Encoder.Create(descriptor.Chaining, options.CompressionLevel, descriptor.BlockSize, options.ExtraMemory);
	}

	public static ILZ4Decoder CreateWriterFromOptions(ILZ4Descriptor descriptor, SharedIndex index)
	{
		return LZ4Decoder.Create(descriptor.Chaining, descriptor.BlockSize, index.GetValue());
	}
}
