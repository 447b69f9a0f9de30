/// <summary>
/// Delegate that produces a string from a ParseContext.
/// </summary>
internal delegate string ParseFunc(ParseContext p0);
