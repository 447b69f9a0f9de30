/// <summary>
/// Converter whose two overrides never return. Each throws ConversionException carrying the key
/// (null becomes empty) or the value, the path taken from records or writer, and a fixed identifier
/// string.
/// </summary>
internal sealed class ThrowingResolver : ConverterBase
{
	public override object Serialize(string key, IRecordSet records, ConverterOptions options)
	{
		string text = "8b41d498-fbdc-4575-b1b8-45e4cea5f0d0";
		throw new ConversionException(this, options, key ?? string.Empty, records.GetPath(), text);
	}

	public override string SerializeToText(object value, IJsonWriter writer, ConverterOptions options)
	{
		string text = "8b41d498-fbdc-4575-b1b8-45e4cea5f0d0";
		throw new ConversionException(this, options, value, writer.GetPath(), text);
	}
}
