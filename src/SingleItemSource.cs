/*
 * Shared, stateless filter that ignores the candidate sequence and policy, returning just the
 * given item.
 */
#nullable enable
using System.Collections.Generic;

internal sealed class SingleItemSource : FilterBase {
    public static readonly SingleItemSource Instance = new SingleItemSource();

    public override IEnumerable<Item2> SelectSingle(Item2 item, IEnumerable<Item2> items, ErrorPolicy? policy) {
        return new[] { item };
    }
}
