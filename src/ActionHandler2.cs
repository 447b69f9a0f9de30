/// <summary>
/// Delegate that takes a Descriptor and returns nothing.
/// </summary>
internal delegate void ActionHandler2(Descriptor p0);
