/// <summary>
/// Delegate mapping a value of T to a value of the same type.
/// </summary>
internal delegate T ValueTransform<T>(T input);
