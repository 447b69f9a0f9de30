/*
 * Wraps one string and offers conversions from it: truthiness from a fixed set of words, integer
 * parsing, and a digits-only test. It also implements read-only list and dictionary interfaces,
 * but those members ignore the text: lookups give empty strings and report no key found.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class TextValue : ObjectBase, IReadOnlyList<string>, IReadOnlyDictionary<string, string>
{
    private readonly string text;

    public TextValue(string text)
    {
        this.text = text;
    }

    public DefaultOption GetDefault()
    {
        return default(DefaultOption);
    }

    public string GetText()
    {
        return text;
    }

    public bool IsTruthy(int unused = 0)
    {
        // Lowercasing with the invariant culture makes the comparison against the five resolved
        // strings ignore case the same way on every machine.
        string lower = GetText().ToLowerInvariant();
        if (lower == StringResolver.GetString(-1079764462)
            || lower == StringResolver.GetString(-1079764441)
            || lower == StringResolver.GetString(-1079764417)
            || lower == StringResolver.GetString(-1079764427)
            || lower == StringResolver.GetString(-1079764531))
        {
            return true;
        }

        return false;
    }

    public int ToInt(int unused = 0)
    {
        // The TryParse result is discarded, and a failed parse leaves value at 0, so "abc", "" and
        // an out-of-range "99999999999" all return 0.
        int.TryParse(GetText(), out int value);
        return value;
    }

    public string ToText(int unused = 0)
    {
        return GetText();
    }

    public bool IsNumeric(int unused = 0)
    {
        // Empty or whitespace-only text is not numeric; otherwise each character must be an ASCII
        // digit, so "007" passes while "-5", "+3" and "1.5" fail.
        if (!string.IsNullOrWhiteSpace(GetText()))
        {
            string value = GetText();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }

    public override string ToString()
    {
        return GetText();
    }

    /// <summary>
    /// Both indexers return an empty string for any key or index, whatever Count says.
    /// </summary>
    public string this[string key]
    {
        get { return string.Empty; }
    }

    public string this[int index]
    {
        get { return string.Empty; }
    }

    public IEnumerable<string> Keys
    {
        get { yield return string.Empty; }
    }

    public IEnumerable<string> Values
    {
        get { yield return string.Empty; }
    }

    public int Count
    {
        get { return 0; }
    }

    public bool ContainsKey(string key)
    {
        return false;
    }

    public bool IsTruthy(string key)
    {
        return false;
    }

    public int ToInt(string key)
    {
        return 0;
    }

    public string ToText(string key)
    {
        return string.Empty;
    }

    public bool IsNumeric(string key)
    {
        return false;
    }

    public bool TryGetValue(string key, out string value)
    {
        // The out parameter is assigned before returning false because C# requires it on every
        // path.
        value = string.Empty;
        return false;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        yield return string.Empty;
    }

    public IEnumerator<string> GetEnumerator()
    {
        yield return string.Empty;
    }

    IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator()
    {
        yield return new KeyValuePair<string, string>(string.Empty, string.Empty);
    }
}
