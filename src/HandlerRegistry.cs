/*
 * Holds one static dictionary shared across the program, mapping integer keys to PolynomialSeries.
 */
#pragma warning disable
internal static class HandlerRegistry
{
    internal static readonly global::System.Collections.Generic.Dictionary<int, PolynomialSeries> Handlers;
}
#pragma warning restore
