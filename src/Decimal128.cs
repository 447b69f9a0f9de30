/// <summary>
/// A 128-bit value as four 32-bit words, lowest first, as BinaryPacketWriter.WriteFourWordValue
/// writes it.
/// </summary>
public struct Decimal128
{
	private int word0;
	private int word1;
	private int word2;
	private int word3;

	public int GetWord0() => word0;
	public int GetWord1() => word1;
	public int GetWord2() => word2;
	public int GetWord3() => word3;
}
