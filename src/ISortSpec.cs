/// <summary>
/// Predicate over a NamedValue, taken by IGrouping2.Query to narrow a grouping.
/// </summary>
internal delegate bool ISortSpec(NamedValue value);
