using System;

/// <summary>
/// Gives a bound member or parameter its element name and marks whether it is required
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
internal sealed class ElementNameAttribute : Attribute, IActionSink, IRequestProcessor
{
    private string m_elementName;
    private bool m_required;

    public ElementNameAttribute(string elementName)
    {
        ElementName = elementName;
    }

    public ElementNameAttribute(bool required)
    {
        SetRequired(required);
    }

    public ElementNameAttribute(string elementName, bool required)
    {
        ElementName = elementName;
        SetRequired(required);
    }

    public string ElementName
    {
        get { return m_elementName; }
        private set { m_elementName = value; }
    }

    public bool IsRequired()
    {
        return m_required;
    }

    private void SetRequired(bool required)
    {
        m_required = required;
    }

    public void Handle(MemberAttributeBuilder builder)
    {
        builder.GetMember().SetRecursive(IsRequired());
        builder.GetMember().SetName(ElementName ?? builder.GetMember().GetMemberInfo().Name + StringResolver.GetString(-1079758682));
    }

    public void Process(InboundMessage message)
    {
        message.GetParameter().SetHasChildren(IsRequired());
        message.GetParameter().SetName(ElementName ?? message.GetParameter().GetParameterInfo().Name + StringResolver.GetString(-1079758682));
    }
}
