internal static class TextIndexer
{
	/// <summary>
	/// Where the letters after the last digit begin ("2.5ms" gives 3); -1 when the text ends in a
	/// digit.
	/// </summary>
	public static int LastIndexOfLetter(string text)
	{
		int i = text.Length;
		while (i > 0 && !char.IsDigit(text[i - 1]))
			i--;
		return i < text.Length ? i : -1;
	}
}
