/// <summary>
/// Predicate over one ItemCandidate.
/// </summary>
internal delegate bool ItemPredicate(ItemCandidate p0);
