/// <summary>
/// Rooted source whose GetEnumerator returns a SequenceCursor over T.
/// </summary>
internal interface SequenceSource2<T> : IHasRoot
{
    SequenceCursor<T> GetEnumerator();
}
