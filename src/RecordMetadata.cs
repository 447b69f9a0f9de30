/*
 * Holds a record's descriptive fields and three string-to-string tag dictionaries, copies them
 * onto another record, and writes them out as one JSON object. The dictionaries start null and are
 * only created when their public accessor is first read. Copying gives precedence to the target:
 * scalar fields are filled only where the target's are null, and tags are merged only from
 * dictionaries that exist on the source.
 */
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Descriptive metadata of a record with optional tag dictionaries.
/// </summary>
internal sealed class RecordMetadata : RecordBase
{
    private string _label;
    private string _summary;
    private object _payload;
    private string _category;
    private string _reference;

    /// <summary>
    /// Null until AttributeItems is read; CopyTo and WriteJson read this property directly, so a
    /// record whose accessor was never read has no primary tags.
    /// </summary>
    internal Dictionary<string, string> PrimaryTags { get; private set; }

    internal Dictionary<string, string> SecondaryTags { get; private set; }

    internal Dictionary<string, string> ExtraTags { get; private set; }

    public string GetLabel()
    {
        return _label;
    }

    public void SetLabel(string value)
    {
        _label = value;
    }

    public string GetSummary()
    {
        return _summary;
    }

    public void SetSummary(string value)
    {
        _summary = value;
    }

    public object GetPayload()
    {
        return _payload;
    }

    public void SetPayload(object value)
    {
        _payload = value;
    }

    public string GetCategory()
    {
        return _category;
    }

    public void SetCategory(string value)
    {
        _category = value;
    }

    public string GetReference()
    {
        return _reference;
    }

    public void SetReference(string value)
    {
        _reference = value;
    }

    /// <summary>
    /// Creates ExtraTags on first read; every later read returns the same dictionary.
    /// </summary>
    public IDictionary<string, string> ExtraItems
    {
        get { return ExtraTags ?? (ExtraTags = new Dictionary<string, string>()); }
    }

    public IDictionary<string, string> AttributeItems
    {
        get { return PrimaryTags ?? (PrimaryTags = new Dictionary<string, string>()); }
    }

    public IDictionary<string, string> HeaderItems
    {
        get { return SecondaryTags ?? (SecondaryTags = new Dictionary<string, string>()); }
    }

    /// <summary>
    /// Joins each entry's values into one string with a resolved separator; because Dictionary.Add
    /// is used, a key already present in ExtraItems throws ArgumentException.
    /// </summary>
    internal void AddJoinedEntries(IEnumerable<KeyValuePair<string, IEnumerable<string>>> entries)
    {
        foreach (KeyValuePair<string, IEnumerable<string>> entry in entries)
        {
            ExtraItems.Add(entry.Key, string.Join(StringResolver.GetString(-1079662222), entry.Value));
        }
    }

    /// <summary>
    /// The copy starts with all fields null, so CopyTo fills every scalar field; the payload object
    /// reference is shared, not duplicated.
    /// </summary>
    public RecordMetadata Clone()
    {
        var copy = new RecordMetadata();
        CopyTo(copy);
        return copy;
    }

    /// <summary>
    /// A null target is silently ignored rather than treated as an error.
    /// </summary>
    internal void CopyTo(RecordMetadata target)
    {
        if (target == null)
        {
            return;
        }

        if (target.GetLabel() == null)
        {
            target.SetLabel(GetLabel());
        }

        if (target.GetSummary() == null)
        {
            target.SetSummary(GetSummary());
        }

        if (target.GetPayload() == null)
        {
            target.SetPayload(GetPayload());
        }

        if (target.GetCategory() == null)
        {
            target.SetCategory(GetCategory());
        }

        if (target.GetReference() == null)
        {
            target.SetReference(GetReference());
        }

        // Reading target.AttributeItems creates the target's dictionary, so the target only gains
        // one when this record has tags of that kind.
        if (PrimaryTags != null)
        {
            CollectionExtensions.MergeInto<string, string>(PrimaryTags, target.AttributeItems);
        }

        if (SecondaryTags != null)
        {
            CollectionExtensions.MergeInto<string, string>(SecondaryTags, target.HeaderItems);
        }

        if (ExtraTags != null)
        {
            CollectionExtensions.MergeInto<string, string>(ExtraTags, target.ExtraItems);
        }
    }

    /// <summary>
    /// Writes the three tag dictionaries first, then the scalar fields, in a fixed key order; the
    /// dictionaries are passed as stored and may be null.
    /// </summary>
    public void WriteJson(Utf8JsonWriter writer, ILogWriter logger)
    {
        writer.WriteStartObject();
        JsonHelpers.WriteDictionary(writer, StringResolver.GetString(-1079641629), PrimaryTags);
        JsonHelpers.WriteDictionary(writer, StringResolver.GetString(-1079733402), SecondaryTags);
        JsonHelpers.WriteDictionary(writer, StringResolver.GetString(-1079641405), ExtraTags);
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079641607), GetLabel());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079686664), GetSummary());
        JsonHelpers.WriteObject(writer, StringResolver.GetString(-1079659489), GetPayload(), logger);
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079641713), GetCategory());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079641295), GetReference());
        writer.WriteEndObject();
    }
}
