/// <summary>
/// One channel's reading in an LSP-AD Channels message: f32 volts, f32 amperes.
/// </summary>
public sealed class Channel
{
	public float Voltage;
	public float Current;

	internal void Read(BinaryStreamReader reader)
	{
		Voltage = reader.ReadSingle();
		Current = reader.ReadSingle();
	}
}
