/// <summary>
/// Delegate that formats an ExpressionNode2 as a string.
/// </summary>
internal delegate string ObjectFormatter<T0>(ExpressionNode2<T0> p0);
