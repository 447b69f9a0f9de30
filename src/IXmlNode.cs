/*
 * XML-like node tree: each node has a type, name, prefix, value, parent, child and attribute
 * lists, and a source object. SetName renames a node, and AppendChild adds a child and returns a
 * node.
 */
#pragma warning disable
internal interface IXmlNode
{
    global::System.Xml.XmlNodeType NodeType();

    string Value();

    global::System.Collections.Generic.List<IXmlNode> Children
    {
        get;
    }

    global::System.Collections.Generic.List<IXmlNode> Attributes
    {
        get;
    }

    IXmlNode Parent();

    string Name();

    void SetName(string name);

    IXmlNode AppendChild(IXmlNode child);

    string GetPrefix();

    object GetSource();
}
#pragma warning restore
