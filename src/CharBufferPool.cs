/*
 * Rents, returns and resizes char buffers through an optional pool. With no pool, each call
 * allocates a new array and returns are ignored.
 */
#nullable enable

internal static class CharBufferPool
{
    public static char[] Rent(IBufferPool<char>? pool, int length)
    {
        if (pool == null)
        {
            return new char[length];
        }

        return pool.Rent(length);
    }

    public static void Return(IBufferPool<char>? pool, char[] buffer)
    {
        if (pool != null)
        {
            pool.Return(buffer);
        }
    }

    /// <summary>
    /// With a pool, the old buffer goes back before the new rent, so callers must drop it; nothing
    /// is copied across.
    /// </summary>
    public static char[] Resize(IBufferPool<char>? pool, int length, char[]? buffer)
    {
        if (pool == null)
        {
            return new char[length];
        }

        if (buffer != null)
        {
            pool.Return(buffer);
        }

        return pool.Rent(length);
    }
}
