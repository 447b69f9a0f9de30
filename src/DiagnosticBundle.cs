using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;

/// <summary>
/// Process-wide collection of session entries and names; bags allow concurrent adds without
/// locking.
/// </summary>
internal sealed class DiagnosticBundle : RecordBase
{
    private ConcurrentBag<SessionEntry> entries = new ConcurrentBag<SessionEntry>();

    private ConcurrentBag<string> names = new ConcurrentBag<string>();

    public DiagnosticBundle()
    {
    }

    /// <summary>
    /// Lazy builds the shared instance once, thread-safely, on first access.
    /// </summary>
    private static readonly Lazy<DiagnosticBundle> instance = new Lazy<DiagnosticBundle>(() =>
    {
        DiagnosticBundle register = new DiagnosticBundle
        {
            Title = StringResolver.GetString(-1079665722),
            Description = VersionUtil.GetVersionString(typeof(IMessageChannel).Assembly),
        };
        return register;
    });

    internal static DiagnosticBundle GetInstance() => instance.Value;

    internal ConcurrentBag<SessionEntry> GetEntries() => entries;

    internal void SetEntries(ConcurrentBag<SessionEntry> value) => entries = value;

    internal ConcurrentBag<string> GetNames() => names;

    internal void SetNames(ConcurrentBag<string> value) => names = value;

    public IEnumerable<SessionEntry> EnumerateEntries() => GetEntries();

    public string? Title { get; [EditorBrowsable(EditorBrowsableState.Never)] set; }

    public string? Description { get; [EditorBrowsable(EditorBrowsableState.Never)] set; }

    public void AddEntry(string name, string value)
    {
        AddEntry(new SessionEntry(name, value));
    }

    internal void AddEntry(SessionEntry entry)
    {
        GetEntries().Add(entry);
    }

    public void AddName(string name)
    {
        GetNames().Add(name);
    }

    public void WriteJson(Utf8JsonWriter writer, ILogWriter? log)
    {
        writer.WriteStartObject();
        // Distinct removes duplicates at write time only; the bags still keep every copy.
        JsonHelpers.WriteArray<SessionEntry>(writer, StringResolver.GetString(-1079641856), GetEntries().Distinct(), log);
        JsonHelpers.WriteArray<string>(writer, StringResolver.GetString(-1079641839), GetNames().Distinct(), log);
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079702869), Title);
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079669029), Description);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Missing properties fall back to empty arrays or resolved default strings, so a partial
    /// object still loads. The result is a new bundle, not the shared instance.
    /// </summary>
    public static DiagnosticBundle FromJson(JsonElement element)
    {
        JsonElement? property = JsonHelpers.GetOptionalProperty(element, StringResolver.GetString(-1079641856));
        SessionEntry[] entryList = property?.EnumerateArray().Select(SessionEntry.FromJson).ToArray() ?? Array.Empty<SessionEntry>();

        property = JsonHelpers.GetOptionalProperty(element, StringResolver.GetString(-1079641839));
        string[] nameList = property?.EnumerateArray().Select(e => e.ToString() ?? string.Empty).ToArray() ?? Array.Empty<string>();

        property = JsonHelpers.GetOptionalProperty(element, StringResolver.GetString(-1079702869));
        string title = property?.GetString() ?? StringResolver.GetString(-1079641794);

        property = JsonHelpers.GetOptionalProperty(element, StringResolver.GetString(-1079669029));
        string description = property?.GetString() ?? StringResolver.GetString(-1079641911);

        DiagnosticBundle bundle = new DiagnosticBundle();
        bundle.SetEntries(new ConcurrentBag<SessionEntry>(entryList));
        bundle.SetNames(new ConcurrentBag<string>(nameList));
        bundle.Title = title;
        bundle.Description = description;
        return bundle;
    }
}
