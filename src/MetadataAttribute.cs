/*
 * Declares an attribute that can sit on any code element, may be repeated and is not inherited by
 * derived types, carrying a fixed key and label from its constructor plus four optional string
 * properties set by name where it is applied.
 */
using System;using System.Diagnostics;using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Attaches descriptive metadata to any code element.
/// </summary>
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
internal sealed class MetadataAttribute : Attribute
{
    private readonly string key;
    private readonly string label;
    /// <summary>
    /// Stays null unless set by name in the attribute usage.
    /// </summary>
    private string tag;
    private string owner;
    private string remarks;
    private string status;

    public MetadataAttribute(string key, string label)
    {
        this.key = key;
        this.label = label;
    }

    public string Key => key;

    public string Label => label;

    public string Tag
    {
        get => tag;
        set => tag = value;
    }

    public string Owner
    {
        get => owner;
        set => owner = value;
    }

    public string Remarks
    {
        get => remarks;
        set => remarks = value;
    }

    public string Status
    {
        get => status;
        set => status = value;
    }
}
