/*
 * Copies each string pair into the sink in enumeration order, splitting it with KeyValueHelper.zfu
 * before passing key and value on.
 */
using System.Collections.Generic;
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
internal static class EntryExtensions
{
	public static void AddAllEntries(this IKeyValueSink c, IEnumerable<KeyValuePair<string, string>> elements)
	{
		foreach (KeyValuePair<string, string> element in elements)
		{
			KeyValueHelper.zfu(element, out string key, out string value);
			c.__n7bbdde3cb6d4545bbb74fd2d(key, value);
		}
	}
}
