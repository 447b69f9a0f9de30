/*
 * Returns a bool verdict for each WrappedType item.
 */
#pragma warning disable
internal delegate bool ItemFilter(WrappedType item);
#pragma warning restore
