using System;

/// <summary>
/// Base for JSON value converters; reading and writing are both enabled unless a subclass overrides
/// them.
/// </summary>
internal abstract class ValueConverter {
    public abstract void Write(JsonOutput writer, object? value, JsonSerializerContext context);

    public abstract object? Read(JsonInput reader, Type type, object? existingValue, JsonSerializerContext context);

    public abstract bool CanConvert(Type type);

    public virtual bool CanRead() => true;

    public virtual bool CanWrite() => true;
}
