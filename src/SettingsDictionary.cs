/*
 * Stores settings in a concurrent string-keyed dictionary that can be cloned, merged into another
 * instance, written as JSON and rebuilt from JSON. FromJson chooses a reader for each property
 * from a type tag, and WriteJson emits keys in ordinal order so the output is stable. CopyTo is
 * the merge that Clone relies on: entries the target lacks are added, and entries it already has
 * are combined by the rules in the update delegate.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

internal sealed class SettingsDictionary : ConcurrentDictionary<string, object>, RecordBase
{
	internal SettingsDictionary Clone()
	{
		// Cloning means merging into an empty dictionary, so only the add branch of CopyTo runs
		// and each supplier value is replaced by its supplied result.
		SettingsDictionary copy = new SettingsDictionary();
		this.CopyTo(copy);
		return copy;
	}

	internal void CopyTo(SettingsDictionary target)
	{
		using IEnumerator<KeyValuePair<string, object>> enumerator = GetEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<string, object> pair = enumerator.Current;
			// For a missing key, an IValueSupplier is resolved through Get() before storing. For
			// an existing key, an IValueReceiver keeps its identity and is handed the incoming
			// value. When both values are dictionaries, the incoming one fills only absent or null
			// entries. For example, target {x:null, z:5} merged with {x:1, z:9, y:2} becomes {x:1,
			// z:5, y:2}. In every other case the existing value stays unchanged.
			target.AddOrUpdate(pair.Key, (string _) => ((pair.Value is IValueSupplier<object> supplier) ? supplier.Get() : pair.Value), delegate(string _, object existing)
			{
				if (existing is IValueReceiver receiver)
				{
					receiver.ReceiveValue(pair.Value);
					return existing;
				}
				IDictionary<string, object> dictionary = pair.Value as IDictionary<string, object>;
				if (dictionary != null)
				{
					IDictionary<string, object> dictionary2 = existing as IDictionary<string, object>;
					if (dictionary2 != null)
					{
						foreach (KeyValuePair<string, object> item in dictionary)
						{
							if (!dictionary2.TryGetValue(item.Key, out var value))
							{
								dictionary2.Add(item);
							}
							else if (value == null)
							{
								dictionary2[item.Key] = item.Value;
							}
						}
					}
				}
				return existing;
			});
		}
	}

	public void WriteJson(Utf8JsonWriter writer, ILogWriter log)
	{
		// Keys are sorted with StringComparer.Ordinal, so the same contents always serialize in
		// the same order whatever the culture or insertion order.
		IOrderedEnumerable<KeyValuePair<string, object>> orderedEnumerable = this.OrderBy((KeyValuePair<string, object> kvp) => kvp.Key, StringComparer.Ordinal);
		JsonHelpers.WriteProperties(writer, orderedEnumerable, log, false);
	}

	public static SettingsDictionary FromJson(JsonElement element)
	{
		SettingsDictionary result = new SettingsDictionary();
		using JsonElement.ObjectEnumerator objectEnumerator = element.EnumerateObject();
		string text = default(string);
		JsonElement value = default(JsonElement);
		while (objectEnumerator.MoveNext())
		{
			JsonHelpers.ReadProperty(objectEnumerator.Current, out text, out value);
			// The type tag is the value's "$type" property, or the property name itself when that
			// is absent. It is then matched case-insensitively against the listed tags, and each
			// tag selects one reader.
			string typeName = JsonHelpers.GetProperty(value, "$type")?.GetString();
			if (typeName == null)
			{
				typeName = text;
			}
			string kind = typeName;
			if (string.Equals(kind, "rt:bsv:num", StringComparison.OrdinalIgnoreCase))
			{
				result[text] = SessionInfo.FromJson(value);
			}
			else if (string.Equals(kind, "rt:bsv:vec", StringComparison.OrdinalIgnoreCase))
			{
				result[text] = VectorValue.FromJson(value);
			}
			else if (string.Equals(kind, "tf:bsv:bol", StringComparison.OrdinalIgnoreCase))
			{
				result[text] = TimeZoneSettings.ReadJson(value);
			}
			else if (string.Equals(kind, "rt:bsv:int", StringComparison.OrdinalIgnoreCase))
			{
				result[text] = RecordInfo.FromJson(value);
			}
			else if (string.Equals(kind, "rt:bsv:str", StringComparison.OrdinalIgnoreCase))
			{
				result[text] = TextValue.FromJson(value);
			}
			else if (string.Equals(kind, "rt:bsv:inst", StringComparison.OrdinalIgnoreCase))
			{
				result[text] = DataRecord.ReadJson(value);
			}
			else if (string.Equals(kind, "rt:bsv:arr", StringComparison.OrdinalIgnoreCase))
			{
				result[text] = ConfigRecord.ReadJson(value);
			}
			else if (string.Equals(kind, "rt:bsv:dict", StringComparison.OrdinalIgnoreCase))
			{
				result[text] = ConfigProfile.FromJson(value);
			}
			else
			{
				// Untagged or unrecognized values go through the generic reader, and a null result
				// is dropped rather than stored.
				object obj = JsonHelpers.ReadValue(value);
				if (obj != null)
				{
					result[text] = obj;
				}
			}
		}
		return result;
	}

	internal void ReplaceWith(SettingsDictionary source)
	{
		// Clears before the null check, so passing null leaves this dictionary empty.
		Clear();
		if (source == null)
		{
			return;
		}
		foreach (KeyValuePair<string, object> item in source)
		{
			this[item.Key] = item.Value;
		}
	}

	internal SettingsDictionary AsNonEmpty()
	{
		if (base.Count <= 0)
		{
			return null;
		}
		return this;
	}
}
