/// <summary>
/// The cell description at the end of an LSP-AD Rails message: u16 kind, u16 tag, u32 upper
/// (the normal count a calibration model takes).
/// </summary>
public sealed class Descriptor2
{
	public int kind;
	public int tag;
	public uint upper;

	internal void Read(BinaryStreamReader reader)
	{
		kind = reader.ReadUInt16();
		tag = reader.ReadUInt16();
		upper = reader.ReadUInt32();
	}
}
