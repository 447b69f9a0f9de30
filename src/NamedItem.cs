/*
 * Represents a set of SchemaNode terms identified by a key. The key is built from the nodes'
 * locations, sorted ordinally and joined with commas, so the same nodes in any order give one key.
 * Extend returns a new item holding this item's terms plus one node. It copies the two key-to-item
 * dictionaries and the child list into new containers and carries over the next and previous
 * links. The getters return the stored collections themselves, so changes made through them
 * persist in the item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal sealed class NamedItem
{
    private readonly string _name;
    private readonly ReadOnlyCollection<SchemaNode> _data;
    private readonly Dictionary<string, NamedItem> _dataSet;
    private readonly Dictionary<string, NamedItem> _filteredSets;
    private readonly List<NamedItem> _totalSets;
    private NamedItem _left;
    private NamedItem _right;

    public NamedItem(SchemaNode firstNode)
    {
        // A single-node item starts with empty dictionaries, an empty child list and null
        // next/previous links.
        _data = new ReadOnlyCollection<SchemaNode>(new SchemaNode[] { firstNode });
        _dataSet = new Dictionary<string, NamedItem>();
        _filteredSets = new Dictionary<string, NamedItem>();
        _totalSets = new List<NamedItem>();
        this._name = BuildKey(GetTerms());
    }

    private NamedItem(NamedItem other, SchemaNode extendedNode)
    {
        // Union drops a node that is already present under SchemaNode's default equality, so
        // extending with an existing term keeps the same terms and key.
        _data = new ReadOnlyCollection<SchemaNode>(other.GetTerms().Union(new SchemaNode[] { extendedNode }).ToList());
        // The containers are new, but the NamedItem objects inside them are shared with the source
        // item.
        _dataSet = new Dictionary<string, NamedItem>(other.GetChildrenByKey());
        _filteredSets = new Dictionary<string, NamedItem>(other.GetReverseChildrenByKey());
        _totalSets = new List<NamedItem>(other.GetChildren());
        SetNext(other.GetNext());
        SetPrevious(other.GetPrevious());
        this._name = BuildKey(GetTerms());
    }

    public string GetKey()
    {
        return _name;
    }

    public ReadOnlyCollection<SchemaNode> GetTerms()
    {
        return _data;
    }

    public Dictionary<string, NamedItem> GetChildrenByKey()
    {
        return _dataSet;
    }

    public Dictionary<string, NamedItem> GetReverseChildrenByKey()
    {
        return _filteredSets;
    }

    public List<NamedItem> GetChildren()
    {
        return _totalSets;
    }

    public NamedItem GetNext()
    {
        return _left;
    }

    public void SetNext(NamedItem value)
    {
        _left = value;
    }

    public NamedItem GetPrevious()
    {
        return _right;
    }

    public void SetPrevious(NamedItem value)
    {
        _right = value;
    }

    /// <summary>
    /// Makes a copy of this item, extended by the given node.
    /// </summary>    
    public NamedItem Extend(SchemaNode node)
    {
        return new NamedItem(this, node);
    }

    public static string BuildKey(IEnumerable<SchemaNode> nodes)
    {
        // Locations "b" and "a" yield "a, b" whichever order the nodes arrive in, and ordinal
        // comparison keeps that order culture-independent.
        return string.Join(", ", nodes.Select(x => x.GetLocation()).OrderBy(x => x, StringComparer.Ordinal));
    }
}
