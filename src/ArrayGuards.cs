using System;

internal static class ArrayGuards
{
    /// <summary>
    /// Given an array, offset into it, and count
    /// ensures the array is sufficiently sized and the indices are all in-bounds.
    /// </summary>
    internal static void ValidateRange<T>(this T[] token, int offset, int count, bool allowNull)
    {
        // A null array passes only when nulls are allowed and both offset and count are zero.
        if (allowNull && object.ReferenceEquals(token, null) && offset == 0 && count == 0)
        {
            return;
        }

        if (token == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1079638250), StringResolver.GetString(-1079638229));
        }
        // Checks the range after the sign checks, so a negative count cannot hide an overrun.
        if (offset < 0 || count < 0 ||
            (offset + count > token.Length))
        {
            throw new ArgumentException(string.Format(StringResolver.GetString(-1079638218), offset, count));
        }
    }
}
