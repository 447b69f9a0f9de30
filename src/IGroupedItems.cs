/*
 * Enumerable that also exposes a ListEnumerator over its items.
 */
using System.Collections.Generic;

internal interface IGroupedItems<T> : IEnumerable<T>
{
    ListEnumerator<T> GetListEnumerator();
}
