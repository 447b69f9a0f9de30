/*
 * Holds a fixed owner, key, value and unit and writes them to a JSON writer as one object: the
 * owner first, then the three strings.
 */
#nullable enable

using System.Text.Json;

internal sealed class SerializedEntry : RecordBase
{
    private readonly Bucket owner;
    private readonly string key;
    private readonly string value;
    private readonly string unit;

    public SerializedEntry(Bucket owner, string key, string value, string unit)
    {
        this.owner = owner;
        this.key = key;
        this.value = value;
        this.unit = unit;
    }

    public Bucket GetOwner() => owner;

    public string GetKey() => key;

    public string GetValue() => value;

    public string GetUnit() => unit;

    public void WriteJson(Utf8JsonWriter writer, ILogWriter? logWriter)
    {
        writer.WriteStartObject();
        // The owner goes through a different helper than the string fields, and only this call
        // receives the optional log writer.
        JsonHelpers.kfj(writer, StringResolver.GetString(-1079644115), GetOwner(), logWriter);
        JsonHelpers.kfq(writer, StringResolver.GetString(-1079702869), GetKey());
        JsonHelpers.kfq(writer, StringResolver.GetString(-1079645889), GetValue());
        JsonHelpers.kfq(writer, StringResolver.GetString(-1079646011), GetUnit());
        writer.WriteEndObject();
    }
}
