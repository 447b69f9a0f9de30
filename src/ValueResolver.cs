/// <summary>
/// Maps input text to a value: null becomes an empty string, text equal to any configured null
/// marker becomes null, anything else passes unchanged.
/// </summary>
internal sealed class ValueResolver : ConverterBase
{
    public override object Serialize(string text, IRecordSet records, ConverterOptions options)
    {
        if (text == null)
        {
            return string.Empty;
        }
        foreach (string nullValue in options.TypeOptions().NullValues())
        {
            if (text == nullValue)
            {
                return null;
            }
        }
        return text;
    }
}
