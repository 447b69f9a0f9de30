/*
 * Lazily walks each source item by calling FilterBase.adhp repeatedly until it returns null, and
 * yields qyc() of every visited Item whose qyb() equals one of the stored names; the walk stays
 * lazy, so it runs only as the result is enumerated.
 */
using System.Collections.Generic;

internal sealed class NameFilter : FilterBase
{
    private List<string> _names;

    public NameFilter(List<string> names)
    {
        _names = names;
    }

    public override IEnumerable<Item2> FilterByNames(Item2 item, IEnumerable<Item2> items, ErrorPolicy policy)
    {
        foreach (var source in items)
        {
            var current = source;
            while (true)
            {
                current = FilterBase.adhp(source, current as ItemContainer, current);
                if (current == null)
                {
                    break;
                }

                var namedItem = current as Item;
                if (namedItem == null)
                {
                    // A result that is not an Item is skipped, but the next adhp call continues
                    // from it.
                    continue;
                }

                // A name listed twice yields the same item twice.
                foreach (var name in _names)
                {
                    if (namedItem.qyb() == name)
                    {
                        yield return namedItem.qyc();
                    }
                }
            }
        }
    }
}
