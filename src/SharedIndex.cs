/// <summary>
/// One process-wide instance holds a plain int with no locking, so concurrent readers and writers
/// are not synchronized.
/// </summary>
internal sealed class SharedIndex
{
    private int current;

    private static readonly SharedIndex instance = new SharedIndex();

    internal static SharedIndex GetInstance()
    {
        return instance;
    }

    public int GetValue()
    {
        return current;
    }

    public void SetValue(int value)
    {
        current = value;
    }
}
