using System;

/// <summary>
/// Holds a Type so it can be passed around as a value.
/// </summary>
internal readonly struct WrappedType
{
    public readonly Type WrappedType2;

    public WrappedType(Type type)
    {
        WrappedType2 = type;
    }
}
