/*
 * Writes the object as JSON to a Utf8JsonWriter, with an optional log writer.
 */
#nullable enable
using System.Text.Json;

internal interface RecordBase
{
    void WriteJson(Utf8JsonWriter writer, ILogWriter? logWriter);
}
