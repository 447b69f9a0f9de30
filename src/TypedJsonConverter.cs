/*
 * A read-only JSON converter for T and its subtypes. On read, a null token yields null; otherwise
 * the subclass supplies an instance through CreateInstance, which the serializer context then
 * populates from the reader. Writing always throws.
 */
#nullable enable
using System;
using Newtonsoft.Json;

internal abstract class TypedJsonConverter<T> : ValueConverter
{
    public abstract T CreateInstance(Type objectType);

    public override void Write(JsonOutput writer, object? value, JsonSerializerContext context)
    {
        throw new NotSupportedException("Serializing not supported");
    }

    public override object? Read(JsonInput reader, Type objectType, object? existingValue,
        JsonSerializerContext context)
    {
        if (reader.TokenType == JsonToken.Null)
            return null;

        var instance = CreateInstance(objectType);

        // A factory that returns null is reported as an error instead of returning null.
        if (instance == null)
            throw new LocatedException("Invalid reference supplied");

        context.Populate(reader, instance);
        return instance;
    }

    public override bool CanConvert(Type objectType)
    {
        return typeof(T).IsAssignableFrom(objectType);
    }

    public override bool CanWrite => false;
}
