/// <summary>
/// Items are read by position. The key-based members never consult the items: lookups give an empty
/// string, key tests give false and ParseInt gives 0.
/// </summary>
internal sealed class StringList: ObjectBase, System.Collections.Generic.IReadOnlyList<string>, System.Collections.Generic.IEnumerable<string>, System.Collections.IEnumerable, System.Collections.Generic.IReadOnlyCollection<string>, System.Collections.Generic.IReadOnlyDictionary<string, string>, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>, System.Collections.Generic.IReadOnlyCollection<System.Collections.Generic.KeyValuePair<string, string>>
{
    internal System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();

    public StringList()
    {
    }

    public string this[int index]
    {
        get { return items[index]; }
    }

    public System.Collections.Generic.IEnumerator<string> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }

    public DefaultOption ToHandle()
    {
        return DefaultOption.List;
    }

    /// <summary>
    /// Gives an empty string for any key and never throws, unlike the int indexer.
    /// </summary>
    public string this[string key]
    {
        get { return string.Empty; }
    }

    public System.Collections.Generic.IEnumerable<string> Keys
    {
        get { yield return string.Empty; }
    }

    public System.Collections.Generic.IEnumerable<string> Values
    {
        get { yield return string.Empty; }
    }

    public int Count
    {
        get { return items.Count; }
    }

    public bool ContainsKey(string key)
    {
        return false;
    }

    public bool IsSpecialValue(string key)
    {
        return false;
    }

    public int ParseInt(string key)
    {
        return 0;
    }

    public string GetItem(string key)
    {
        return string.Empty;
    }

    public bool IsDigits(string key)
    {
        return false;
    }

    public bool TryGetValue(string key, out string value)
    {
        value = string.Empty;
        return false;
    }

    System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, string>> System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>.GetEnumerator()
    {
        // Yields exactly one pair of two empty strings, even when the list holds no items.
        yield return new System.Collections.Generic.KeyValuePair<string, string>(string.Empty, string.Empty);
    }

    /// <summary>
    /// Throws when index is outside 0..Count-1, as do the other index-based helpers. The item is
    /// lowercased with the invariant culture before it is compared.
    /// </summary>
    public bool IsSpecialValue(int index = 0)
    {
        string value = items[index].ToLowerInvariant();
        return value == StringResolver.GetString(-1079764462)
            || value == StringResolver.GetString(-1079764441)
            || value == StringResolver.GetString(-1079764417)
            || value == StringResolver.GetString(-1079764427)
            || value == StringResolver.GetString(-1079764531);
    }

    /// <summary>
    /// A value that does not parse as int, including null, overflow or non-numeric text, gives 0.
    /// So "0" and "abc" both give 0.
    /// </summary>
    public int ParseInt(int index = 0)
    {
        int value;
        int.TryParse(items[index], out value);
        return value;
    }

    public string GetItem(int index = 0)
    {
        return items[index];
    }

    /// <summary>
    /// Only ASCII '0' to '9' count. A leading sign, a space or other Unicode digits make it false,
    /// and so does null, empty or whitespace-only text. A digit string too long for int still gives
    /// true.
    /// </summary>
    public bool IsDigits(int index = 0)
    {
        string value = items[index];
        if (!string.IsNullOrWhiteSpace(value))
        {
            foreach (char c in value)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    public string FormatList()
    {
        return string.Format(StringResolver.GetString(-1079760199), '[', string.Join(StringResolver.GetString(-1079767004), items), ']');
    }

    public override string ToString()
    {
        return string.Join(StringResolver.GetString(-1079767004), items);
    }
}
