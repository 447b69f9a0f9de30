/// <summary>
/// Delegate that turns a FormatContext into a string.
/// </summary>
internal delegate string ContextFormatter(FormatContext p0);
