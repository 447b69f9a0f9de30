/*
 * Turns a SchemaNode tree into a graph of NamedItem nodes, each holding a set of schema terms that
 * apply together, then converts that graph into SchemaConstraints. BuildNode caches nodes in
 * _items under a key built from their terms, so each combination is built once and
 * self-referencing schemas close into cycles. Build resets the cache, builds from the root and
 * then converts. ToConstraints memoizes per node in _constraints, so a node reached along several
 * paths maps to one shared constraints object.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class GraphBuilder
{
    private NamedItem _root;
    private NamedItemCollection _items = new NamedItemCollection();
    private Dictionary<NamedItem, SchemaConstraints> _constraints = new Dictionary<NamedItem, SchemaConstraints>();

    public GraphBuilder() { }
    public SchemaConstraints Build(SchemaNode schema)
    {
        _items = new NamedItemCollection();

        _root = BuildNode(null, schema);
        _constraints = new Dictionary<NamedItem, SchemaConstraints>();
        return ToConstraints(_root);
    }

    public NamedItem BuildNode(NamedItem current, SchemaNode schema)
    {
        string key;
        if (current != null)
        {
            // Merging a schema the node already holds adds nothing, so the node is returned as is;
            // this also ends extends chains that repeat a schema.
            if (current.GetTerms().Contains(schema))
                return current;

            key = NamedItem.BuildKey(current.GetTerms().Union(new[] { schema }));
        }
        else
        {
            key = NamedItem.BuildKey(new[] { schema });
        }

        // The new node is added to _items before its fields are linked, so a schema that refers
        // back to itself finds this entry instead of recursing without end.
        if (_items.Contains(key))
            return _items[key];

        NamedItem item = current != null ? current.Extend(schema) : new NamedItem(schema);

        _items.Add(item);

        LinkFields(schema.GetProperties(), item.GetChildrenByKey());
        LinkFields(schema.GetPatternProperties(), item.GetReverseChildrenByKey());
        if (schema.GetItems() != null)
        {
            for (int index = 0; index < schema.GetItems().Count; index++)
                LinkItem(item, index, schema.GetItems()[index]);
        }

        if (schema.GetAdditionalItems() != null)
            LinkKey(item, schema.GetAdditionalItems());

        if (schema.GetAdditionalProperties() != null)
            LinkElement(item, schema.GetAdditionalProperties());

        // Each extended schema is folded in through BuildNode, so the returned node's terms are
        // the union of schema and everything it extends.
        if (schema.GetExtends() != null)
        {
            foreach (SchemaNode extended in schema.GetExtends())
                item = BuildNode(item, extended);
        }

        return item;
    }

    public void LinkFields(IDictionary<string, SchemaNode> fields, IDictionary<string, NamedItem> targets)
    {
        if (fields != null)
        {
            foreach (var field in fields)
                LinkField(targets, field.Key, field.Value);
        }
    }

    /// <summary>
    /// When key has no node yet, existing is null and a fresh node is built. Otherwise the schema
    /// is merged into the existing node, so several schemas constraining one property share one
    /// combined node.
    /// </summary>
    public void LinkField(IDictionary<string, NamedItem> targets, string key, SchemaNode schema)
    {
        targets.TryGetValue(key, out NamedItem existing);

        targets[key] = BuildNode(existing, schema);
    }

    public void LinkItem(NamedItem parent, int index, SchemaNode schema)
    {
        NamedItem existing = parent.GetChildren().Count > index ? parent.GetChildren()[index] : null;

        NamedItem child = BuildNode(existing, schema);
        // The caller walks indexes upward from 0 and every call leaves Count above index, so the
        // Add branch always appends at exactly position index.
        if (parent.GetChildren().Count > index)
        {
            parent.GetChildren()[index] = child;
        }
        else
        {
            parent.GetChildren().Add(child);
        }
    }

    public void LinkElement(NamedItem item, SchemaNode schema)
    {
        // Additional properties are kept in Next and additional items in Previous, and
        // ToConstraints reads them back the same way.
        item.SetNext(BuildNode(item.GetNext(), schema));
    }

    public void LinkKey(NamedItem item, SchemaNode schema)
    {
        item.SetPrevious(BuildNode(item.GetPrevious(), schema));
    }

    private SchemaConstraints ToConstraints(NamedItem item)
    {
        if (_constraints.TryGetValue(item, out var constraints))
            return constraints;

        constraints = SchemaConstraints.Merge(item.GetTerms());
        // Stored before the children are converted, so a cycle returns this same object. The
        // collections below are created only when there is an entry for them, and stay null
        // otherwise.
        _constraints[item] = constraints;
        foreach (var entry in item.GetChildrenByKey())
        {
            if (constraints.GetProperties() == null)
                constraints.SetProperties(new Dictionary<string, SchemaConstraints>());

            constraints.GetProperties()[entry.Key] = ToConstraints(entry.Value);
        }

        foreach (var entry in item.GetReverseChildrenByKey())
        {
            if (constraints.GetPatternProperties() == null)
                constraints.SetPatternProperties(new Dictionary<string, SchemaConstraints>());

            constraints.GetPatternProperties()[entry.Key] = ToConstraints(entry.Value);
        }

        foreach (NamedItem child in item.GetChildren())
        {
            if (constraints.GetItems() == null)
                constraints.SetItems(new List<SchemaConstraints>());

            constraints.GetItems().Add(ToConstraints(child));
        }

        if (item.GetNext() != null)
            constraints.SetAdditionalProperties(ToConstraints(item.GetNext()));

        if (item.GetPrevious() != null)
            constraints.SetAdditionalItems(ToConstraints(item.GetPrevious()));

        return constraints;
    }
}
