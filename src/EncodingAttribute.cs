using System;

/// <summary>
/// Names the character encoding to apply to a target.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
internal sealed class EncodingAttribute : Attribute, IApplicable
{
    private System.Text.Encoding encoding;

    /// <summary>
    /// Initializes a new instance of the <see cref="EncodingAttribute"/> class.
    /// </summary>
    public EncodingAttribute(string name)
    {
        // Encoding.GetEncoding throws when the name is unknown, so a bad name fails when the
        // attribute is constructed.
        SetEncoding(System.Text.Encoding.GetEncoding(name));
    }

    /// <summary>
    /// Gets the encoding named by this attribute.
    /// </summary>
    public System.Text.Encoding GetEncoding() => encoding;

    private void SetEncoding(System.Text.Encoding value)
    {
        encoding = value;
    }

    public void ApplyEncoding(AttributeTarget target)
    {
        // Passes the encoding fixed at construction; every target receives the same instance.
        target.__ne534edc014d12ee103983de4(GetEncoding());
    }
}
