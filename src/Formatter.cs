/*
 * Turns a NamedValue into its string representation.
 */
#pragma warning disable
internal delegate string Formatter(NamedValue value);
#pragma warning restore
