/*
 * Extension methods that join, in input order, the items each element returns from tor, tos, adib
 * or adic into one NodeList. AsNodeList returns a sequence that already is a NodeList unchanged
 * and wraps any other sequence in a ReadOnlyNodeList.
 */
using System.Collections.Generic;
using System.Linq;

static partial class EnumerableExtensions
{
    public static NodeList<Item2> FlattenTor<T>(this IEnumerable<T> elements) where T : Item2
    {
        Guard2.kia(elements, StringResolver.GetString(-1079698274));

        IEnumerable<Item2> cunks = elements.SelectMany(e => e.tor());

        return cunks.AsNodeList();
    }

    public static NodeList<Item2> FlattenTos<T>(this IEnumerable<T> elements) where T : Item2
    {
        Guard2.kia(elements, StringResolver.GetString(-1079698274));

        IEnumerable<Item2> children = elements.SelectMany(e => e.tos());

        return children.AsNodeList();
    }

    public static NodeList<Item2> FlattenAdib<T>(this IEnumerable<T> elements) where T : ItemContainer
    {
        Guard2.kia(elements, StringResolver.GetString(-1079698274));

        IEnumerable<Item2> thingsByParentHolder = elements.SelectMany(e => e.adib());

        return thingsByParentHolder.AsNodeList();
    }

    public static NodeList<Item2> FlattenAdic<T>(this IEnumerable<T> elements) where T : ItemContainer
    {
        Guard2.kia(elements, StringResolver.GetString(-1079698274));

        IEnumerable<Item2> thingsByParentHolder = elements.SelectMany(e => e.adic());

        return thingsByParentHolder.AsNodeList();
    }

    public static NodeList<Item2> WithOwner(this IEnumerable<Item2> elements)
    {
        return WithOwner(elements, null);
    }

    public static NodeList<T> AsNodeList<T>(this IEnumerable<T> elements) where T : Item2
    {
        // A null input gives null, not an empty list.
        if (elements == null)
            return null;

        // A sequence that already is a NodeList<T> comes back as the same instance, so no new list
        // is built.
        NodeList<T> list = elements as NodeList<T>;
        if (list != null)
            return list;

        // Any other sequence, such as the SelectMany results built by the Flatten methods, is
        // wrapped in a new ReadOnlyNodeList.
        return new ReadOnlyNodeList<T>(elements);
    }
}
