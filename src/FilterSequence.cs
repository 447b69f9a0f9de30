/*
 * Lazily filters items with the matcher given at construction and flattens containers by one
 * level. A container's children are tested in its place, and the container itself is never
 * yielded. Containers nested inside a container are tested as plain items.
 */
using System.Collections.Generic;

internal sealed class FilterSequence : FilterBase
{
    internal ItemMatcher Matcher;
    public FilterSequence(ItemMatcher matcher)
    {
        Matcher = matcher;
    }

    public override IEnumerable<Item2> FilterItems(Item2 key, IEnumerable<Item2> items, ErrorPolicy options)
    {
        foreach (Item2 item in items)
        {
            ItemContainer container = item as ItemContainer;
            if (container != null)
            {
                foreach (Item2 child in container.adic())
                {
                    if (Matcher.uol(key, child, options))
                    {
                        yield return child;
                    }
                }
            }
            else if (Matcher.uol(key, item, options))
            {
                yield return item;
            }
        }
    }
}
