/*
 * JSON writer contract: it reports path, depth, state, error kind and type info, and writes
 * properties, strings, typed values, raw JSON, defaults and objects.
 */
#pragma warning disable
internal interface IJsonWriter
{
    string[] GetPath();

    int Depth();

    int State();

    ErrorKind GetErrorKind();

    WriterTypeInfo GetTypeInfo();

    void WriteProperty(string name, global::System.Type type);

    void WriteValue(string value);

    /// <summary>
    /// escape selects whether the string is escaped before it is written.
    /// </summary>
    void WriteValue(string value, bool escape);

    void WriteValue<T>(T value);

    void WriteValue<T>(T value, IObjectSerializer serializer);

    void WriteValue<T, TConverter>(T value);

    /// <summary>
    /// The text is written as given, so it must already be valid JSON.
    /// </summary>
    void WriteRaw(string json);

    void WriteDefault<T>();

    void WriteDefault(global::System.Type type);

    void WriteObject<T>(T value);
}
#pragma warning restore
