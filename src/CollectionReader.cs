/*
 * Builds a list-typed member from records, either by looking items up through a name until a
 * lookup fails or by serializing a fixed range of record positions.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class CollectionReader : ValueReader {
    public override object? ReadItems(string? text, IRecordSet records, ConverterOptions options)
    {
        IList list = (IList)ServiceLocator.GetDefault().CreateInstance(ReflectionExtensions.GetMemberType(options.Member), Array.Empty<object>());
        Type itemType = ReflectionExtensions.GetMemberType(options.Member).GetGenericArguments()[0];
        IObjectSerializer serializer = records.GetContext().GetSerializers().GetSerializer(itemType);

        // Name lookup is chosen when names are requested or when the cursor has a header that is
        // not ignored, and only the first configured name is used.
        if (options.UseNames() || records.GetCursor().HasHeader() && !options.IgnoreHeader())
        {
            int index = 0;
            while (records.TryGet(itemType, ((IEnumerable<string>)options.GetNames()).FirstOrDefault(), index, out object item))
            {
                list.Add(item);
                index++;
            }
        }
        else
        {
            // An end index below the start means the last record, so start 2, end -1 and count 5
            // read positions 2 through 4.
            int last = options.GetEndIndex() < options.GetStartIndex()
                ? records.GetMetadata().GetCount() - 1
                : options.GetEndIndex();
            for (int i = options.GetStartIndex(); i <= last; i++)
            {
                list.Add(serializer.Serialize(records.Get(i), records, options));
            }
        }

        return list;
    }
}
