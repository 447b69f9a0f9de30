/*
 * Holds optional text metadata fields plus a string dictionary that is created on first read. Each
 * setter, and assigning Extras, invokes the optional change callback after the field is stored.
 * CopyTo merges into a target without overwriting it, and Clone applies it to a fresh instance.
 * WriteJson writes one JSON object containing only the fields that are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

#nullable enable

internal sealed class DocumentInfo : RecordBase
{
    private Action<DocumentInfo>? changeCallback;
    private string? title;
    private string? subtitle;
    private string? author;
    private string? summary;
    private string? tag;
    private IDictionary<string, string>? extras;

    internal Action<DocumentInfo>? ChangeCallback
    {
        get => changeCallback;
        set => changeCallback = value;
    }

    public string? GetTitle()
    {
        return title;
    }

    public void SetTitle(string? value)
    {
        title = value;
        ChangeCallback?.Invoke(this);
    }

    public string? GetSubtitle()
    {
        return subtitle;
    }

    public void SetSubtitle(string? value)
    {
        subtitle = value;
        ChangeCallback?.Invoke(this);
    }

    public string? GetAuthor()
    {
        return author;
    }

    public void SetAuthor(string? value)
    {
        author = value;
        ChangeCallback?.Invoke(this);
    }

    public string? GetSummary()
    {
        return summary;
    }

    public void SetSummary(string? value)
    {
        summary = value;
        ChangeCallback?.Invoke(this);
    }

    public string? GetTag()
    {
        return tag;
    }

    public void SetTag(string? value)
    {
        tag = value;
        ChangeCallback?.Invoke(this);
    }

    public IDictionary<string, string> Extras
    {
        get
        {
            // Creating the empty dictionary here does not invoke the callback, and later edits
            // made through the returned dictionary never notify either.
            if (extras == null)
                extras = new Dictionary<string, string>();
            return extras;
        }
        set
        {
            extras = value;
            ChangeCallback?.Invoke(this);
        }
    }

    public DocumentInfo Clone()
    {
        var clone = new DocumentInfo();
        CopyTo(clone);
        return clone;
    }

    /// <summary>
    /// Only fields still null on the target are filled, so the target's own values win. For
    /// example, a target with Title "A" merged from a source with Title "B" and Author "C" keeps
    /// "A" and gains "C". Each filled text field goes through the target's setter, so its callback
    /// can fire once per field.
    /// </summary>
    internal void CopyTo(DocumentInfo? clone)
    {
        if (clone == null) return;
        if (clone.GetTitle() == null) clone.SetTitle(GetTitle());
        if (clone.GetSubtitle() == null) clone.SetSubtitle(GetSubtitle());
        if (clone.GetAuthor() == null) clone.SetAuthor(GetAuthor());
        if (clone.GetSummary() == null) clone.SetSummary(GetSummary());
        if (clone.GetTag() == null) clone.SetTag(GetTag());
        // The dictionary is copied into a new instance and assigned to the field directly. Later
        // edits to either object's extras therefore stay separate, and this step does not raise
        // the callback.
        if (clone.extras == null) clone.extras = (extras == null) ? null : extras.ToDictionary(keyValue => keyValue.Key, keyValue => keyValue.Value);
    }

    internal bool HasAnyValue()
    {
        // An extras dictionary that exists but is empty counts as no value, so merely reading
        // Extras does not make this true.
        return GetTitle() != null || GetSubtitle() != null || GetAuthor() != null || GetSummary() != null || GetTag() != null || extras?.Count > 0;
    }

    public void WriteJson(Utf8JsonWriter writer, ILogWriter? log)
    {
        // Null fields and a null dictionary are skipped, so an object with no values produces an
        // empty JSON object.
        writer.WriteStartObject();
        JsonHelpers.WriteIfNotNull(writer, StringResolver.GetString(-1079675025), GetTitle());
        JsonHelpers.WriteIfNotNull(writer, StringResolver.GetString(-1079645906), GetSubtitle());
        JsonHelpers.WriteIfNotNull(writer, StringResolver.GetString(-1079645889), GetAuthor());
        JsonHelpers.WriteIfNotNull(writer, StringResolver.GetString(-1079645613), GetSummary());
        JsonHelpers.WriteIfNotNull(writer, StringResolver.GetString(-1079645901), GetTag());
        JsonHelpers.WriteDictionaryIfNotNull(writer, StringResolver.GetString(-1079733402), extras);
        writer.WriteEndObject();
    }
}
