/// <summary>
/// Readable step that attaches a serializer, by instance or by type, and yields a value converter.
/// </summary>
internal interface ISorting<T, TValue> : IReadable<T>
{
    IValueConverter<T, TValue> WithConverter(IObjectSerializer converter);
    IValueConverter<T, TValue> WithConverter<TConverter>() where TConverter : IObjectSerializer;
}
