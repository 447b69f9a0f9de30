/*
 * Adds two tree walks to TreeNode: up the Parent chain to the root, and down a chain of single
 * children to its end. Both throw NullReferenceException when called on a null node.
 */
using System.Windows.Forms;

internal static class TreeNodeExtensions
{
    public static TreeNode GetRoot(this TreeNode node)
    {
        while (node.Parent != null)
        {
            node = node.Parent;
        }
        return node;
    }

    public static bool TryGetLeaf(this TreeNode node, out TreeNode leaf)
    {
        // A node with no children is its own leaf. The walk fails as soon as any node on the path
        // has two or more children.
        while (node.Nodes.Count > 0)
        {
            if (node.Nodes.Count > 1)
            {
                leaf = null;
                return false;
            }
            node = node.Nodes[0];
        }
        leaf = node;
        return true;
    }
}
