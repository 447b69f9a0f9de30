using System.Runtime.CompilerServices;

/// <summary>
/// Trimming only moves startIndex and count and never changes the array. For "  ab " with
/// startIndex 0, count 5 and a space as the trim char, the result is startIndex 2, count 2.
/// </summary>
internal static class CharTrimmer
{
    /// <summary>
    /// Trims the start and end of the provided value so that it doesn't include any more of
    /// the characters as specified in the 'trimChars' parameter.
    /// </summary>
    /// <param name="value">The value that should be trimmed.</param>
    /// <param name="startIndex">The current start index of the value.</param>
    /// <param name="count">The current length of the value.</param>
    /// <param name="trimChars">The characters we should be trimming from the value.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void TrimChars(char[] value, ref int startIndex, ref int count, char[] trimChars)
    {
        // Loop the value from left (start) to right (end) for the characters to trim.
        for (var i = startIndex; i < startIndex + count; i++)
        {
            // Check if the current character is a character we should trim.
            if (!ContainsChar(trimChars, in value[i]))
            {
                // startIndex + count stays fixed while both change, so i always equals startIndex
                // here. A span made only of trim chars ends with count 0.
                break;
            }

            // Increase the start index by 1 because that we will have to skip the first character
            startIndex++;

            // Decrease the count by 1 as we will have one character less.
            count--;
        }

        // Loop the value from right (end) to left (start) for the characters to trim.
        for (var i = startIndex + count - 1; i > startIndex; i--)
        {
            // Check if the current character is a character we should trim.
            if (!ContainsChar(trimChars, in value[i]))
            {
                // The backward loop stops above startIndex because that character already failed
                // the forward test. When count is 0 it does not run at all.
                break;
            }

            // Decrease the count by 1 as we will have on character less because we are actually
            //  remove on character from the end.
            count--;
        }
    }

    /// <summary>
    /// Checks if the provided <paramref name="c" /> is a character that is present in the given char array.
    /// </summary>
    /// <param name="trimChars">The chars we are currently checking for.</param>
    /// <param name="c">The char to check against.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool ContainsChar(char[] trimChars, in char c)
    {
        // Loop through the trim chars.
        for (var x = 0; x < trimChars.Length; x++)
        {
            // Check if the current trim char is the char we are testing.
            if (trimChars[x] == c)
            {
                return true;
            }
        }

        // An empty trimChars array matches nothing, so nothing is trimmed.
        return false;
    }
}
