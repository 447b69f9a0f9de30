using System;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Stores handles as 64-bit numbers, so the value survives on both 32- and 64-bit processes; on a
/// 32-bit process a number too large for the pointer size throws when read.
/// </summary>
internal sealed class NativeIntJsonConverter : JsonConverter<IntPtr>
{
    public override IntPtr Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
    {
        return new IntPtr(reader.GetInt64());
    }

    public override void Write(Utf8JsonWriter writer, IntPtr value, JsonSerializerOptions options)
    {
        writer.WriteNumberValue(value.ToInt64());
    }
}
