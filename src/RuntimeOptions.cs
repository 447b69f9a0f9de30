using K4os.Compression.LZ4.Streams;

/// <summary>
/// The settings of a compressed session body: block size, chained blocks, extra memory for the
/// encoder and the compression level.
/// </summary>
internal sealed class RuntimeOptions : LZ4EncoderSettings
{
	private static readonly RuntimeOptions instance = new RuntimeOptions();

	internal static RuntimeOptions GetInstance()
	{
		return instance;
	}

	public void SetBufferSize(int size)
	{
		BlockSize = size;
	}

	public void SetEnabled(bool enabled)
	{
		ChainBlocks = enabled;
	}

	public void SetRetries(int retries)
	{
		ExtraMemory = retries;
	}

	public void SetHandler(CompressionLevel3 level)
	{
		CompressionLevel = level;
	}
}
