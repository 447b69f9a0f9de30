/*
 * Creates instances through parameterless delegates that a subclass builds per type with
 * BuildDelegate. GetOrCreateDelegate builds each type's delegate once and caches it. A
 * TargetInvocationException raised during creation is unwrapped, and its inner exception is
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

abstract class FactoryBase
{
    private ConverterContext _context;
    private ConverterScope _scope;
    protected abstract Delegate BuildDelegate(Type type);
    readonly Dictionary<Type, Delegate> cache = new Dictionary<Type, Delegate>();

    public FactoryBase(ConverterContext context)
    {
        SetContext(context);
        SetScope(new(context));
    }

    protected ConverterContext GetContext() => _context;
    private void SetContext(ConverterContext context) => _context = context;

    protected ConverterScope GetScope() => _scope;

    private void SetScope(ConverterScope scope) => _scope = scope;

    public T CreateInstance<T>()
    {
        try
        {
            // The cached delegate must be a Func<T> for this type, or the cast throws
            // InvalidCastException.
            T result = ((Func<T>)GetOrCreateDelegate(typeof(T))).Invoke();
            return result;
        }
        catch (TargetInvocationException e)
        {
            if (e.InnerException != null)
                throw e.InnerException;
            else throw;
        }
    }

    public object? CreateInstance(Type type)
    {
        try
        {
            // DynamicInvoke is given no arguments, so the delegate must take none.
            var result = GetOrCreateDelegate(type).DynamicInvoke(Array.Empty<object>());
            return result;
        }
        catch (TargetInvocationException e)
        {
            if (e.InnerException != null)
                throw e.InnerException;
            else throw;
        }
    }

    protected virtual Delegate GetOrCreateDelegate(Type type)
    {
        if (!cache.TryGetValue(type, out var value))
            return cache[type] = BuildDelegate(type);
        else return value;
    }
}
