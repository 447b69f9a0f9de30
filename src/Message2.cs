/// <summary>
/// One message received from an instrument.
/// </summary>
public sealed class Message2
{
	private readonly BinaryStreamReader reader;
	private readonly int headerSize;

	internal Message2(BinaryStreamReader reader, int headerSize)
	{
		this.reader = reader;
		this.headerSize = headerSize;
	}

	/// <summary>
	/// The message's reader, at its first payload byte.
	/// </summary>
	public BinaryStreamReader GetReader()
	{
		reader.Seek(headerSize);
		return reader;
	}
}
