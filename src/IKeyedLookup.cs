/*
 * Readable source whose Fetch takes an array of keys and returns a fetching query.
 */
#pragma warning disable
internal interface IKeyedLookup<T, TResult> : IReadable<T>
{
    IFetching<T, TResult> Fetch(string[] keys);
}
#pragma warning restore
