using System;
using System.Globalization;

/// <summary>
/// Base class for value converters that handle a single value type.
/// </summary>
internal abstract class TypedValueConverter<T> : ValueConverter
{
    public abstract void Serialize(JsonOutput writer, T value, JsonSerializerContext context);

    public abstract T Deserialize(JsonInput reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializerContext context);

    public sealed override void Write(JsonOutput writer, object value, JsonSerializerContext context)
    {
        // A null value is accepted only when T can hold null; any other value must already be a T,
        // so the cast below cannot fail.
        bool valid = value == null
            ? NullableTypes.IsNullable(typeof(T))
            : value is T;

        if (!valid)
            throw new LocatedException(MessageBuilder.Format(StringResolver.GetString(-1079694343), CultureInfo.InvariantCulture, typeof(T)));

        Serialize(writer, (T)value, context);
    }

    public sealed override object Read(JsonInput reader, Type objectType, object existingValue, JsonSerializerContext context)
    {
        bool isNull = existingValue == null;
        // Only a non-null existing value of another type is rejected; null passes and is reported
        // as having no existing value.
        if (!isNull && !(existingValue is T))
            throw new LocatedException(MessageBuilder.Format(StringResolver.GetString(-1079694414), CultureInfo.InvariantCulture, typeof(T)));

        // Null becomes default(T), and the flag passed on tells a real default apart from a
        // missing value.
        T typedValue = isNull ? default(T) : (T)existingValue;
        return Deserialize(reader, objectType, typedValue, !isNull, context);
    }

    public sealed override bool CanConvert(Type objectType)
    {
        // Subtypes of T are also accepted, so Serialize may receive a derived instance.
        return typeof(T).IsAssignableFrom(objectType);
    }
}
