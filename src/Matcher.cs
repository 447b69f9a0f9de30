/*
 * Tests a MatchCandidate; IPolicyHost exposes one as MemberMatcher.
 */
#pragma warning disable
internal delegate bool Matcher(MatchCandidate candidate);
#pragma warning restore
