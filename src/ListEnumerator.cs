/// <summary>
/// A mutable struct, so a copy has its own position. A null list counts as empty.
/// </summary>
internal struct ListEnumerator<T>: System.Collections.Generic.IEnumerator<T>, System.IDisposable, System.Collections.IEnumerator
{
    private readonly System.Collections.Generic.IList<T> list;

    private int index;

    public ListEnumerator(System.Collections.Generic.IList<T> list)
    {
        index = -1;
        this.list = list;
    }

    /// <summary>
    /// Valid only after MoveNext has returned true. Before that the index is -1 and the indexer
    /// throws.
    /// </summary>
    public T Current
    {
        get { return list[index]; }
    }

    object System.Collections.IEnumerator.Current
    {
        get { return Current; }
    }

    public bool MoveNext()
    {
        index++;
        return index < (list?.Count ?? 0);
    }

    public void Dispose()
    {
    }

    public void Reset()
    {
        index = -1;
    }
}
