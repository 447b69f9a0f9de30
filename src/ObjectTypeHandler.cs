/*
 * Converter that writes every value of a dictionary, and that reads a range of record columns into
 * a name-to-string dictionary.
 */
using System.Collections;
using System.Collections.Generic;

internal class ObjectTypeHandler : ConverterBase
{
	public override string? CollectDictionaryValues(object? value, IJsonWriter writer, ConverterOptions options)
	{
		// Anything that is not an IDictionary is handed to the base converter.
		if (!(value is IDictionary dictionary))
		{
			return base.CollectDictionaryValues(value, writer, options);
		}
		foreach (object? item in dictionary.Values)
		{
			writer.WriteValue(item);
		}
		return null;
	}

	public override object? Serialize(string? name, IRecordSet records, ConverterOptions options)
	{
		var result = new Dictionary<string,string?>();
		// An end index below the start means up to the last column; e.g. start 2 and end -1 with 5
		// columns reads columns 2 to 4. Columns that can't be read as a string are skipped.
		int last = ((options.GetEndIndex() < options.GetStartIndex()) ? (records.GetMetadata().GetColumnCount() - 1) : options.GetEndIndex());
		int i = options.GetStartIndex();
		for (int end = last; i <= end; i++)
		{
			if (records.TryGetValue<string>(i, out var value))
			{
				result.Add(records.Columns[i], value);
			}
		}

		return result;
	}
}
