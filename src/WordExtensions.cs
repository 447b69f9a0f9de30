/*
 * Reads and replaces the low or high 32 bits of a long. The getters cast through int, so a word
 * whose top bit is set comes back as a negative long.
 */
#nullable enable

internal static class WordExtensions
{
	public static long GetLowWord(this long value)
	{
		return (int)(value & 4294967295L);
	}

	public static long GetHighWord(this long value)
	{
		return (int)((value >> 32) & 4294967295L);
	}

	public static long SetLowWord(this long value, int lowWord)
	{
		return (value & -4294967296L) | ((long)lowWord & 4294967295L);
	}

	public static long SetHighWord(this long value, int highWord)
	{
		return ((long)highWord << 32) | ((long)value & 4294967295L);
	}
}
