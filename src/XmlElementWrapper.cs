using System.Xml;

internal sealed class XmlElementWrapper : XmlNodeWrapper, IStringTransformer, IXmlNode {
    private readonly XmlElement _element;

    public XmlElementWrapper(XmlElement element) : base(element) {
        _element = element;
    }
    // IStringTransformer Members
    public void Attach(IXmlNode attribute) {
        // The attribute must be an XmlNodeWrapper whose node is an XmlAttribute, or the casts
        // throw.
        var attribute2 = (XmlNodeWrapper)attribute;
        _element.SetAttributeNode((XmlAttribute)attribute2.Node);
    }
    /// <summary>
    /// Returns the prefix bound to the namespace in this element's scope.
    /// </summary>
    public string? Transform(string @namespace) => _element.GetPrefixOfNamespace(@namespace);

    public bool IsEmpty => _element.IsEmpty;
}
