/*
 * Minimal object-keyed cache: Store saves a value under a key, Retrieve looks it up.
 */
#pragma warning disable
internal interface ICacheAdapter
{
    void Store(object key, object value);

    object Retrieve(object key);
}
#pragma warning restore
