/// <summary>
/// CRC-16 with the CCITT polynomial 0x1021, most significant bit first, from a given start value.
/// </summary>
internal static class Crc16
{
	public static uint Compute(byte[] data, uint crc)
	{
		foreach (byte value in data)
		{
			crc ^= (uint)value << 8;
			for (int bit = 0; bit < 8; bit++)
				crc = ((crc & 0x8000) != 0 ? (crc << 1) ^ 0x1021 : crc << 1) & 0xFFFF;
		}
		return crc;
	}
}
