/*
 * Recognises Nullable<T> types and binds them with a NullableTypeBinder; TryResolve never checks
 * the type and always returns true.
 */
using System;

internal sealed class NullableTypeChecker : TypeCheckerBase {
    public bool IsNullableType(Type type) {
        return type.IsGenericType && type.GetGenericTypeDefinition().Equals(typeof(Nullable<>));
    }

    public bool TryResolve(Type type, Resolver resolver, out IObjectSerializer serializer) {
        serializer = new NullableTypeBinder(type, resolver);
        return true;
    }
}
