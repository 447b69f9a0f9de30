/// <summary>
/// Delegate that builds an object from a params argument array.
/// </summary>
internal delegate object InstanceCreator<T0>(params object?[] p0);
