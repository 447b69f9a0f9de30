/*
 * Converts Nullable<T> values by delegating to the serializer resolved once for T. On reading,
 * null or empty input and any of the format's configured null values map to null; anything else
 * goes to the underlying serializer. Rendering passes every value, null included, straight to that
 * serializer.
 */
using System;

sealed class NullableTypeBinder : ConverterBase
{
    private Type _sourceType;
    private Type _underlyingType;
    private IObjectSerializer _resolver;

    public NullableTypeBinder(Type type, Resolver resolver)
    {
        SetSourceType(type);
        SetUnderlyingType(Nullable.GetUnderlyingType(type));
        // Nullable.GetUnderlyingType returns null for any type that is not Nullable<T>, so such
        // types are rejected here.
        if (GetUnderlyingType() == null)
        {
            throw new ArgumentException("Expected the type to be nullable");
        }
        SetResolver(resolver.Resolve(GetUnderlyingType()));
    }

    public Type GetSourceType()
    {
        return _sourceType;
    }

    private void SetSourceType(Type type)
    {
        _sourceType = type;
    }

    public Type GetUnderlyingType()
    {
        return _underlyingType;
    }

    private void SetUnderlyingType(Type type)
    {
        _underlyingType = type;
    }

    public IObjectSerializer GetResolver()
    {
        return _resolver;
    }

    private void SetResolver(IObjectSerializer resolver)
    {
        _resolver = resolver;
    }

    public override object? FindMember(string? input, IRecordSet records, ConverterOptions options)
    {
        if (string.IsNullOrEmpty(input))
            return null;

        foreach (string nullValue in options.GetFormat().GetNullValues())
        {
            if (input == nullValue)
            {
                return null;
            }
        }
        return GetResolver().Serialize(input, records, options);
    }

    public override string? Render(object? input, IJsonWriter writer, ConverterOptions options)
    {
        return GetResolver().SerializeToText(input, writer, options);
    }
}
