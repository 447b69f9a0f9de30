/*
 * Disposable row reader: ReadAsync returns a bool task, the indexer and Columns give string data,
 * and the other members report the field count, name, ordinal, depth, text, null state, error kind
 * and type info.
 */
#pragma warning disable
internal interface IRowSource : global::System.IDisposable
{
    long ReadInt64();

    long RowCount();

    int FieldCount();

    /// <summary>
    /// The index selects a field of the current row as a string.
    /// </summary>
    string this[int index]
    {
        get;
    }

    string[] Columns
    {
        get;
    }

    string GetName();

    int Ordinal();

    int Depth();

    string GetText();

    ErrorKind GetErrorKind();

    ISerializerContext GetTypeInfo();

    bool IsNull();

    global::System.Threading.Tasks.Task<bool> ReadAsync();
}
#pragma warning restore
