/*
 * Read-only set of strings seen both as a list and as a name-keyed dictionary, with lookups by
 * name or index.
 */
using System.Collections.Generic;

internal interface ObjectBase : IReadOnlyList<string>, IReadOnlyDictionary<string, string>
{
    DefaultOption Snapshot();
    /// <summary>
    /// Redeclared with new because the list and dictionary interfaces each inherit a Count, which
    /// would otherwise be ambiguous.
    /// </summary>
    new int Count { get; }
    string Default();
    bool Contains(string name);
    bool Contains(int index);
    bool HasEntry(string name);
    bool HasEntry(int index);
    int IndexOf(string name);
    int IndexOf(int index);
    string GetValue(string name);
    string GetValue(int index);
}
