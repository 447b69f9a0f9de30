/*
 * Exposes an XComment's text for reading and writing, and stores a null assignment as an empty
 * string.
 */
using System.Xml.Linq;

sealed class CommentNode : da
{
    private XComment Comment => (XComment)__n7b8fcac2c1657b880886862a();

    public override string GetText()
    {
        return Comment.Value;
    }

    public override void SetText(string text)
    {
        Comment.Value = text ?? string.Empty;
    }

    public override IXmlNode GetParentNode()
    {
        return Comment.Parent == null ? null : bxi.yjf(Comment.Parent);
    }
}
