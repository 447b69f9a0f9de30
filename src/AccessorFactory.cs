/*
 * Abstract source of reflection-built delegates: subclasses turn a method, target type, property
 * or field into delegates that invoke, construct, read or write that member, with T as the
 * instance type.
 */
#nullable enable
using System;
using System.Reflection;

internal abstract class AccessorFactory
{
    public abstract ResultFactory<T, object?> CreateMethodInvoker<T>(MethodBase method);

    public abstract VariadicCallback<object> CreateMethodCall(MethodBase method);

    public abstract Func<T> CreateDefaultFactory<T>(Type targetType);

    public abstract Func<T, object?> CreateGetter<T>(PropertyInfo propertyInfo);

    public abstract Func<T, object?> CreateGetter<T>(FieldInfo fieldInfo);

    public abstract Action<T, object?> CreateSetter<T>(FieldInfo fieldInfo);

    public abstract Action<T, object?> CreateSetter<T>(PropertyInfo propertyInfo);
}
