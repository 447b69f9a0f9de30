/// <summary>
/// Readable source that an ISortSpec predicate can narrow to an IQuery.
/// </summary>
internal interface IGrouping2<T, TKey> : IReadable<T>
{
    IQuery<T> Query(ISortSpec spec);
}
