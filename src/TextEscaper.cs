/// <summary>
/// Sets the base filter's key, explicit-override and optional extra-data flags from its arguments,
/// and escapes each value with MessageBuilder.Transform.
/// </summary>
internal sealed class TextEscaper : StringFilterBase
{
    public TextEscaper(bool applyToKeys, bool overrideExplicit)
    {
        SetApplyToKeys(applyToKeys);
        SetOverrideExplicit(overrideExplicit);
    }

    public TextEscaper(bool applyToKeys, bool overrideExplicit, bool applyToExtraData)
        : this(applyToKeys, overrideExplicit)
    {
        SetApplyToExtraData(applyToExtraData);
    }

    protected override string Escape(string value)
    {
        return MessageBuilder.Transform(value);
    }
}
