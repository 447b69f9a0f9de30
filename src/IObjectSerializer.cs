/*
 * Serializes a named record set to an object, or a value to text through an IJsonWriter.
 */
#pragma warning disable
internal interface IObjectSerializer
{
    object Serialize(string name, IRecordSet records, ConverterOptions options);

    string SerializeToText(object value, IJsonWriter writer, ConverterOptions options);
}
#pragma warning restore
