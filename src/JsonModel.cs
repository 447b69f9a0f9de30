internal class JsonModel: RecordBase
{
    private System.Collections.Generic.IList<ListItem> items;

    private System.Nullable<ExpandMode2> expansion;

    internal System.Collections.Generic.IList<ListItem> Items
    {
        get { return items; }
        private set { items = value; }
    }

    /// <summary>
    /// Creates and stores an empty list only when Items is null. An existing list, even an empty
    /// one, is returned unchanged.
    /// </summary>
    public System.Collections.Generic.IList<ListItem> EnsureItems()
    {
        System.Collections.Generic.IList<ListItem> result = Items;
        if (result == null)
        {
            System.Collections.Generic.List<ListItem> created = new System.Collections.Generic.List<ListItem>();
            Items = created;
            result = created;
        }
        return result;
    }

    public void SetItems(System.Collections.Generic.IList<ListItem> value)
    {
        Items = value;
    }

    public System.Nullable<ExpandMode2> GetExpansion()
    {
        return expansion;
    }

    public void SetExpansion(System.Nullable<ExpandMode2> value)
    {
        expansion = value;
    }

    /// <summary>
    /// The items are written first and the expansion mode after them. When the mode is null the
    /// mode property is left out entirely rather than written as null.
    /// </summary>
    public void WriteJson(System.Text.Json.Utf8JsonWriter writer, ILogWriter logger)
    {
        writer.WriteStartObject();
        JsonHelpers.WriteList<ListItem>(writer, StringResolver.GetString(-1079641517), Items, logger);
        System.Nullable<ExpandMode2> mode = GetExpansion();
        if (mode.HasValue)
        {
            string text;
            switch (mode.GetValueOrDefault())
            {
                case ExpandMode2.Auto:
                    text = StringResolver.GetString(-1079645339);
                    break;
                case ExpandMode2.All:
                    text = StringResolver.GetString(-1079714365);
                    break;
                case ExpandMode2.AllButFirst:
                    text = StringResolver.GetString(-1079645318);
                    break;
                case ExpandMode2.None:
                    text = StringResolver.GetString(-1079669050);
                    break;
                // An undefined enum value falls back to the same text as Auto.
                default:
                    text = StringResolver.GetString(-1079645339);
                    break;
            }
            writer.WriteString(StringResolver.GetString(-1079645434), text);
        }
        writer.WriteEndObject();
    }

    private static class JsonConverters
    {
        public static System.Func<System.Text.Json.JsonElement, ListItem> ElementReader;
    }
}
