/*
 * Adapts an XDocument taken from the container to the writer's node abstractions, and its factory
 * methods wrap new LINQ to XML objects in node, element and attribute wrappers. The XML
 * declaration is not a child node of XDocument, so AddNode stores an added declaration on the
 * document's Declaration property and Nodes puts a declaration node back at the front when
 * reading. HasContent counts a document that holds only a declaration as non-empty.
 */
#nullable enable
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

internal sealed class XmlDocumentBuilder : XmlContainerNode, IXmlDocumentFactory, IXmlNode
{
    private XDocument DeclarationNodeBuilder => (XDocument)GetContainer();

    public override List<IXmlNode> Nodes
    {
        get
        {
            List<IXmlNode> text = base.Nodes;
            // A declaration node is inserted only if the list does not already start with one, so
            // no second declaration appears at index 0.
            if (DeclarationNodeBuilder.Declaration != null &&
                (text.Count == 0 || text[0].NodeType != XmlNodeType.XmlDeclaration))
            {
                text.Insert(0, new XmlDeclarationNode(DeclarationNodeBuilder.Declaration));
            }
            return text;
        }
    }

    protected override bool HasContent
    {
        get
        {
            return base.HasContent || DeclarationNodeBuilder.Declaration != null;
        }
    }

    public IXmlNode CreateComment(string? comment)
    {
        return new XmlWriterNodeBuilder(new XComment(comment));
    }

    public IXmlNode CreateText(string? text)
    {
        return new XmlWriterNodeBuilder(new XText(text));
    }

    public IXmlNode CreateCData(string? text)
    {
        return new XmlWriterNodeBuilder(new XCData(text));
    }

    /// <summary>
    /// Whitespace and significant whitespace are both kept as ordinary XText, with no separate
    /// whitespace node type.
    /// </summary>
    public IXmlNode CreateWhitespace(string? text)
    {
        return new XmlWriterNodeBuilder(new XText(text));
    }

    public IXmlNode CreateSignificantWhitespace(string? text)
    {
        return new XmlWriterNodeBuilder(new XText(text));
    }

    public IXmlNode CreateDeclaration(string version, string? encoding, string? standalone)
    {
        return new XmlDeclarationNode(new XDeclaration(version, encoding, standalone));
    }

    public IXmlNode CreateDocumentType(string name, string? publicId, string? systemId, string? internalSubset)
    {
        return new XmlDocumentTypeNode(new XDocumentType(name, publicId, systemId, internalSubset));
    }

    public IXmlNode CreateProcessingInstruction(string target, string data)
    {
        return new XmlProcessingInstructionNode(new XProcessingInstruction(target, data));
    }

    public IStringTransformer CreateElement(string localName)
    {
        // The name is cast directly to XName without encoding, unlike the qualified factories,
        // which pass the local name through XmlNames.EncodeLocalName first.
        return new XmlWriterElement(new XElement((XName)localName));
    }

    public IStringTransformer CreateQualifiedElement(string localName, string ns)
    {
        return new XmlWriterElement(new XElement(XName.Get(XmlNames.EncodeLocalName(localName), ns)));
    }

    public IXmlNode CreateAttribute(string name, string info)
    {
        return new XmlWriterAttribute(new XAttribute((XName)name, info));
    }

    public IXmlNode CreateQualifiedAttribute(string localName, string ns, string info)
    {
        return new XmlWriterAttribute(new XAttribute(XName.Get(XmlNames.EncodeLocalName(localName), ns), info));
    }

    public IStringTransformer? Root
    {
        get
        {
            // Each read wraps the current root element in a new XmlWriterElement, or returns null
            // when the document has no root.
            XElement? root = DeclarationNodeBuilder.Root;
            XmlWriterElement? rootNodeVariable;
            if (root == null)
            {
                rootNodeVariable = null;
            }
            else
            {
                rootNodeVariable = new XmlWriterElement(root);
            }
            return rootNodeVariable;
        }
    }

    public override IXmlNode AddNode(IXmlNode value)
    {
        XmlDeclarationNode? declarationNode = value as XmlDeclarationNode;
        if (declarationNode == null)
        {
            // Non-declaration nodes go to the base container, while a declaration replaces any
            // existing one and is returned as given.
            return base.AddNode(value);
        }
        DeclarationNodeBuilder.Declaration = declarationNode.Declaration;
        return declarationNode;
    }
}
