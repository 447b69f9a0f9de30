/*
 * Decides whether a type is handled and, if so, supplies its serializer.
 */
using System;

internal interface TypeCheckerBase
{
    bool CanHandle(Type type);
    bool TryGetConverter(Type type, Resolver resolver, out IObjectSerializer converter);
}
