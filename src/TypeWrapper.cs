/*
 * Read-only value type that holds a single Type reference.
 */
using System;

internal readonly struct TypeWrapper
{
    public readonly Type TargetType;

    public TypeWrapper(Type type)
    {
        TargetType = type;
    }
}
