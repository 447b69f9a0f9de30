/// <summary>
/// Holds a vector result built, like its base, from a transform, an index and an exit reason, and
/// adds a start and end position that are fixed once it is constructed.
/// </summary>
internal sealed class ExtendedResult : VectorHolder
{
    public ExtendedResult(IVectorTransform transform, int index, ExitReason reason, int rangeStart, int rangeEnd) : base(transform, index, reason)
    {
        this.rangeStart = rangeStart;
        this.rangeEnd = rangeEnd;
    }

    public int GetRangeStart()
    {
        return this.rangeStart;
    }

    public int GetRangeEnd()
    {
        return this.rangeEnd;
    }

    private readonly int rangeStart;

    private readonly int rangeEnd;
}
