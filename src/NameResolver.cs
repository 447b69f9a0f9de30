/*
 * Computes a string name from a NameContext.
 */
#pragma warning disable
internal delegate string NameResolver(NameContext context);
#pragma warning restore
