/*
 * Tests whether a NamedBinding matches and returns a bool.
 */
#pragma warning disable
internal delegate bool MatchPredicate(NamedBinding binding);
#pragma warning restore
