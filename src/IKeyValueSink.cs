/*
 * Sets or removes string values by string key.
 */
#pragma warning disable
internal interface IKeyValueSink
{
    void SetValue(string key, string value);

    void RemoveValue(string key);
}
#pragma warning restore
