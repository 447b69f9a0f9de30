/*
 * Delegate that picks the ConstructorInfo to use for a wrapped type.
 */
using System.Reflection;

internal delegate ConstructorInfo ConstructorResolver(TypeWrapper type);
