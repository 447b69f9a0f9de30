/*
 * Readable set whose Top(count) produces an ILimiting query.
 */
#pragma warning disable
internal interface IIndexedSet<T, TResult> : IReadable<T>
{
    ILimiting<T, TResult> Top(int count);
}
#pragma warning restore
