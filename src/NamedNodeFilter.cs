/*
 * Walks each input item's successors via FindSuccessor and yields the values of Items whose name
 * equals ExpectedName. With a null ExpectedName it also yields each input item itself and every
 * successor that is not an Item. In that case a named Item matches only if its name is null too.
 */
using System.Collections.Generic;

internal sealed class NamedNodeFilter : FilterBase
{
    internal string ExpectedName;

    public NamedNodeFilter(string expectedName)
    {
        ExpectedName = expectedName;
    }

    public override IEnumerable<Item2> Traverse(Item2 root, IEnumerable<Item2> items, ErrorPolicy errorPolicy)
    {
        foreach (var current in items)
        {
            if (ExpectedName == null)
            {
                yield return current;
            }

            var node = current;
            while ((node = FindSuccessor(current, node as ItemContainer, node)) != null)
            {
                var item = node as Item;
                if (item != null)
                {
                    if (item.GetName() == ExpectedName)
                    {
                        yield return item.GetValue();
                    }
                }
                else if (ExpectedName == null)
                {
                    yield return node;
                }
            }
        }
    }
}
