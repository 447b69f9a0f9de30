/// <summary>
/// Covariant parameterless delegate returning a T0 value.
/// </summary>
internal delegate T0 Supplier<out T0>();
