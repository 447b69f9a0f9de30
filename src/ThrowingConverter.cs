internal sealed class ThrowingConverter : ConverterBase
{
	public override object Serialize(string value, IRecordSet records, ConverterOptions options)
	{
		string message = StringResolver.GetString(-1079765687);
		throw new ConversionException(this, options, value, records.GetPath(), message);
	}

	public override string SerializeToText(object value, IJsonWriter writer, ConverterOptions options)
	{
		string message = StringResolver.GetString(-1079765687);
		throw new ConversionException(this, options, value, writer.GetPath(), message);
	}
}
