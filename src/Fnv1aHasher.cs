/// <summary>
/// Computes an FNV-1a style 32-bit hash over a string's UTF-16 characters, returning 0 for null.
/// </summary>
internal sealed class Fnv1aHasher
{
    internal static uint ComputeFnv1aHash(string value)
    {
        uint hash = 0;
        if (value != null)
        {
            hash = 2166136261u;
            for (int i = 0; i < value.Length; i++)
            {
                // Each char is XORed in whole before the multiply, and the uint product wraps
                // modulo 2^32.
                hash = (value[i] ^ hash) * 16777619u;
            }
        }
        return hash;
    }
}
