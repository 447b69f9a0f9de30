/*
 * Keeps a list of items together with a lazily created dictionary that maps each item's name,
 * compared ordinally and case-sensitively, to the item. This lets items be found by name as well
 * as by index. Every insert, replace, remove and clear goes through the Collection overrides,
 * which update the dictionary around the list change. The dictionary holds one item per name, so
 * adding a second item with a name already present repoints that entry while both items stay in
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

#nullable enable

internal sealed class NamedItemCollection2 : global::System.Collections.ObjectModel.Collection<Item2>
{
	/// <summary>
	/// Null until first needed; lookups treat null as an empty map.
	/// </summary>
	private Dictionary<string, Item2>? itemsByKey;

	private static readonly IEqualityComparer<string> KeyComparer = StringComparer.Ordinal;

	private void AddKey(string key, Item2 item)
	{
		EnsureDictionary();
		itemsByKey[key] = item;
	}

	/// <summary>
	/// Re-keys an item already present: the new name is added before the old one is dropped, and
	/// equal names leave the map untouched.
	/// </summary>
	protected void ChangeKey(Item2 item, string? newKey)
	{
		if (!ContainsItem(item))
		{
			throw new ArgumentException(StringResolver.GetString(-1079703026));
		}

		string? oldKey = GetKey(item);
		if (!KeyComparer.Equals(oldKey, newKey))
		{
			if (newKey != null)
			{
				AddKey(newKey, item);
			}

			if (oldKey != null)
			{
				RemoveKey(oldKey);
			}
		}
	}

	protected override void ClearItems()
	{
		base.ClearItems();
		itemsByKey?.Clear();
	}

	public bool ContainsKey(string key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-1079703091));
		}

		return (itemsByKey?.ContainsKey(key)).GetValueOrDefault();
	}

	/// <summary>
	/// Membership is judged by whether the item's current name is a key, not by reference, so any
	/// item with a matching name counts.
	/// </summary>
	private bool ContainsItem(Item2 item)
	{
		if (itemsByKey == null)
		{
			return false;
		}

		string key = GetKey(item);
		return itemsByKey.TryGetValue(key, out var _);
	}

	private void EnsureDictionary()
	{
		if (itemsByKey == null)
		{
			itemsByKey = new Dictionary<string,Item2>(KeyComparer);
		}
	}

	private string GetKey(Item2 item)
	{
		return ((Item)item).GetName();
	}

	/// <summary>
	/// The key is added before the list insert, so the map already knows the item when the base
	/// insert runs.
	/// </summary>
	protected override void InsertItem(int index, Item2 item)
	{
		AddKey(GetKey(item), item);
		base.InsertItem(index, item);
	}

	public bool RemoveByKey(string key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-1079703102));
		}

		if (itemsByKey != null && itemsByKey.TryGetValue(key, out var item))
		{
			return Remove(item);
		}

		return false;
	}

	protected override void RemoveItem(int index)
	{
		string key = GetKey(Items[index]);
		RemoveKey(key);
		base.RemoveItem(index);
	}

	private void RemoveKey(string key)
	{
		itemsByKey?.Remove(key);
	}

	/// <summary>
	/// An unchanged name overwrites the entry in place; otherwise the new name is added and the old
	/// one dropped, so replacing an item named a with one named b leaves only b as a key.
	/// </summary>
	protected override void SetItem(int index, Item2 item)
	{
		string newKey = GetKey(item);
		string oldKey = GetKey(Items[index]);
		if (KeyComparer.Equals(oldKey, newKey))
		{
			if (itemsByKey != null)
			{
				itemsByKey[newKey] = item;
			}
		}
		else
		{
			AddKey(newKey, item);
			if (oldKey != null)
			{
				RemoveKey(oldKey);
			}
		}

		base.SetItem(index, item);
	}

	public Item2 this[string key]
	{
		get
		{
			if (key == null)
			{
				throw new ArgumentNullException(StringResolver.GetString(-1079703081));
			}

			if (itemsByKey == null)
			{
				throw new KeyNotFoundException();
			}

			return itemsByKey[key];
		}
	}

	public bool TryGetItem(string key, [ParameterFlagAttribute5(true)] out Item2? item)
	{
		if (itemsByKey == null)
		{
			item = null;
			return false;
		}

		return itemsByKey.TryGetValue(key, out item);
	}

	/// <summary>
	/// Creates the dictionary if needed so that an empty collection returns empty views.
	/// </summary>
	public ICollection<string> Keys()
	{
		EnsureDictionary();
		return itemsByKey.Keys;
	}

	public ICollection<Item2> Values()
	{
		EnsureDictionary();
		return itemsByKey.Values;
	}

	public int IndexOfItem(Item2 item)
	{
		return CollectionExtensions2.IndexOfReference((List<Item2>)Items, item);
	}

	/// <summary>
	/// Compares by name and value, ignoring order: the counts must match, every name must be in
	/// other, and each pair of values must be both null or pass ValueEquals. A missing dictionary
	/// counts as empty.
	/// </summary>
	public bool ContentEquals(NamedItemCollection2? other)
	{
		if (this == other)
		{
			return true;
		}

		Dictionary<string, Item2>? dictionary = this.itemsByKey;
		Dictionary<string, Item2>? dictionary2 = other.itemsByKey;
		if (dictionary == null && dictionary2 == null)
		{
			return true;
		}
		if (dictionary == null)
		{
			return dictionary2.Count == 0;
		}
		if (dictionary2 == null)
		{
			return dictionary.Count == 0;
		}
		if (dictionary.Count != dictionary2.Count)
		{
			return false;
		}

		foreach(var elem in dictionary)
		{
			if (!dictionary2.TryGetValue(elem.Key, out var value))
			{
				return false;
			}

			var self = (Item)elem.Value;
			var otherItem = (Item)value;
			if (self.GetValue() == null)
			{
				if (otherItem.GetValue() != null)
				{
					return false;
				}

				continue;
			}

			if (!self.GetValue()!.ValueEquals(otherItem.GetValue()))
			{
				return false;
			}
		}

		return true;
	}
}
