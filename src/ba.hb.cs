/*
 * Stores a value on an ItemContext, either under "query" or as several entries, depending on the
 * value's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ParameterWriter : ISettingWriter
{
    // A curly-brace char array it is!
    private static readonly char[] BraceChars = new[] { '{', '}' };

    public void SetValue(ItemContext result, object value)
    {
        string singleValue = value as string;
        IEnumerable<KeyValuePair<string, string>> stringValuesDictionary = value 
            as IEnumerable<KeyValuePair<string, string>>;
        IEnumerable<KeyValuePair<string, object>> valuesDictionary = value 
            as IEnumerable<KeyValuePair<string, object>>;

        if (singleValue != null)
        {
            result.__n7bbdde3cb6d4545bbb74fd2d("query", singleValue);
        }
        else if (stringValuesDictionary != null)
        {
            EntryExtensions.AddAllEntries(result, 
                    stringValuesDictionary.Where(add => !String.IsNullOrEmpty(add.Value)));
        }
        else if (valuesDictionary != null)
        {
            // Only non-empty string values pass the filter, so values of other types are dropped.
            // Keys lose leading and trailing braces: "{id}" becomes "id", while "a{b}" stays
            // unchanged.
            EntryExtensions.AddAllEntries(result, valuesDictionary
                .Where(add => !String.IsNullOrEmpty(add.Value as string))
                .Select(add => new KeyValuePair<string, string>(add.Key.Trim(BraceChars), add.Value.ToString())));
        }
        else
        {
            // Anything else, including null, goes under "query" unchanged through the second
            // method.
            result.__n5e529e08f0f16b67e31b8f96("query", value);
        }
    }
}
