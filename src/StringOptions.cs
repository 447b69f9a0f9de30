/*
 * Combinable flags for string handling: trimming and being inside quotes.
 */
#pragma warning disable
[global::System.Flags]
internal enum StringOptions
{
    None = 0,
    Trim = 1,
    InsideQuotes = 2
}
#pragma warning restore
