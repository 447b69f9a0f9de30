/*
 * Maps a generic type definition, found by its FullName, to a target generic type and a factory
 * type, both resolved by name through TypeChecks.kii on that definition. The bind methods close
 * the target type and the factory method over the caller's type arguments. They return a factory
 * callback built by im.gwh(). Both bind methods return false, with both outputs null, when any
 * step finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal static class TypeMappingResolver
{
    /// <summary>
    /// Each row holds a key, a target type name and a factory type name. Some rows reuse another
    /// row's target and factory names under a different key, so more than one definition binds to
    /// the same target.
    /// </summary>
    private static readonly IList<TypeMapping> oneParameterMappings = new List<TypeMapping>
    {
        new TypeMapping(StringResolver.GetString(-1079685200), StringResolver.GetString(-1079685252), StringResolver.GetString(-1079685335)),
        new TypeMapping(StringResolver.GetString(-1079685252), StringResolver.GetString(-1079685252), StringResolver.GetString(-1079685335)),
        new TypeMapping(StringResolver.GetString(-1079685416), StringResolver.GetString(-1079685501), StringResolver.GetString(-1079685553)),
        new TypeMapping(StringResolver.GetString(-1079685501), StringResolver.GetString(-1079685501), StringResolver.GetString(-1079685553)),
        new TypeMapping(StringResolver.GetString(-1079685507), StringResolver.GetString(-1079685592), StringResolver.GetString(-1079685676)),
        new TypeMapping(StringResolver.GetString(-1079685592), StringResolver.GetString(-1079685592), StringResolver.GetString(-1079685676)),
        new TypeMapping(StringResolver.GetString(-1079685758), StringResolver.GetString(-1079685809), StringResolver.GetString(-1079685767)),
        new TypeMapping(StringResolver.GetString(-1079685851), StringResolver.GetString(-1079685851), StringResolver.GetString(-1079685907)),
        new TypeMapping(StringResolver.GetString(-1079685809), StringResolver.GetString(-1079685809), StringResolver.GetString(-1079685767)),
        new TypeMapping(StringResolver.GetString(-1079685993), StringResolver.GetString(-1079685993), StringResolver.GetString(-1079686077))
    };

    private static readonly IList<TypeMapping> twoParameterMappings = new List<TypeMapping>
    {
        new TypeMapping(StringResolver.GetString(-1079686031), StringResolver.GetString(-1079686089), StringResolver.GetString(-1079659522)),
        new TypeMapping(StringResolver.GetString(-1079659609), StringResolver.GetString(-1079659609), StringResolver.GetString(-1079659672)),
        new TypeMapping(StringResolver.GetString(-1079686089), StringResolver.GetString(-1079686089), StringResolver.GetString(-1079659522))
    };

    /// <summary>
    /// Any lookup failure returns false. A type argument that breaks the target's or method's
    /// generic constraints makes MakeGenericType or MakeGenericMethod throw instead.
    /// </summary>
    internal static bool TryBindOneParameter(Type genericType, Type argument, [ParameterFlagAttribute5(true)] out Type boundType, [ParameterFlagAttribute5(true)] out VariadicCallback<object> factory)
    {
        if (TypeChecks.kif(genericType))
        {
            // GetGenericTypeDefinition needs a generic type, so this runs only when TypeChecks.kif
            // accepts genericType.
            Type definition = genericType.GetGenericTypeDefinition();
            // A definition's FullName carries its arity after a backtick, as in
            // System.Collections.Generic.List`1, so keys must match that form exactly.
            string fullName = definition.FullName;
            // FirstOrDefault returns the first row with a matching key, so a later duplicate key
            // would never be used.
            TypeMapping mapping = oneParameterMappings.FirstOrDefault(m => m.GetKeyName() == fullName);
            if (mapping != null)
            {
                // Returns null when the name is not found, which leads to the false path below.
                Type targetType = TypeChecks.kii(definition).GetType(mapping.GetFirstTypeName());
                Type factoryType = TypeChecks.kii(definition).GetType(mapping.GetSecondTypeName());
                if (targetType != null && factoryType != null)
                {
                    // GetMethods returns only public methods, in no fixed order. If several
                    // methods match HasOneParameter, which one is chosen is not determined.
                    MethodInfo method = factoryType.GetMethods().FirstOrDefault(HasOneParameter);
                    if (method != null)
                    {
                        // The target and the method are both closed over the same single argument,
                        // so the chosen method must have exactly one generic parameter.
                        boundType = targetType.MakeGenericType(new Type[] { argument });
                        MethodInfo genericMethod = method.MakeGenericMethod(new Type[] { argument });
                        factory = im.gwh().__nca5aada263c636889b8285a6(genericMethod);
                        return true;
                    }
                }
            }
        }
        boundType = null;
        factory = null;
        return false;
    }

    internal static bool TryBindTwoParameters(Type genericType, Type firstArgument, Type secondArgument, [ParameterFlagAttribute5(true)] out Type boundType, [ParameterFlagAttribute5(true)] out VariadicCallback<object> factory)
    {
        if (TypeChecks.kif(genericType))
        {
            Type definition = genericType.GetGenericTypeDefinition();
            string fullName = definition.FullName;
            // Uses the separate two-parameter table, so a key listed only in the one-parameter
            // table does not bind here.
            TypeMapping mapping = twoParameterMappings.FirstOrDefault(m => m.GetKeyName() == fullName);
            if (mapping != null)
            {
                Type targetType = TypeChecks.kii(definition).GetType(mapping.GetFirstTypeName());
                Type factoryType = TypeChecks.kii(definition).GetType(mapping.GetSecondTypeName());
                if (targetType != null && factoryType != null)
                {
                    // Here the factory method must take one IEnumerable<> parameter, unlike the
                    // one-parameter path, which accepts any single parameter.
                    MethodInfo method = factoryType.GetMethods().FirstOrDefault(HasEnumerableParameter);
                    if (method != null)
                    {
                        // The chosen factory method must have exactly two generic parameters, or
                        // MakeGenericMethod throws.
                        boundType = targetType.MakeGenericType(new Type[] { firstArgument, secondArgument });
                        MethodInfo genericMethod = method.MakeGenericMethod(new Type[] { firstArgument, secondArgument });
                        factory = im.gwh().__nca5aada263c636889b8285a6(genericMethod);
                        return true;
                    }
                }
            }
        }
        boundType = null;
        factory = null;
        return false;
    }

    /// <summary>
    /// Matches by name and parameter count only; the parameter's type is not checked.
    /// </summary>
    private static bool HasOneParameter(MethodInfo method)
    {
        if (method.Name != StringResolver.GetString(-1079685214))
        {
            return false;
        }
        return method.GetParameters().Length == 1;
    }

    private static bool HasEnumerableParameter(MethodInfo method)
    {
        ParameterInfo[] parameters = method.GetParameters();
        if (method.Name == StringResolver.GetString(-1079685214))
        {
            // The kif check keeps GetGenericTypeDefinition from being called on a non-generic
            // parameter type. For a parameter declared as IEnumerable<T>, the check yields
            // IEnumerable<>.
            if (parameters.Length == 1 && TypeChecks.kif(parameters[0].ParameterType))
            {
                return parameters[0].ParameterType.GetGenericTypeDefinition() == typeof(IEnumerable<>);
            }
        }
        return false;
    }

    /// <summary>
    /// From how the bind methods use it: keyName is compared with a definition's FullName,
    /// firstTypeName names the type to close, and secondTypeName names the type whose methods are
    /// searched for the factory.
    /// </summary>
    internal sealed class TypeMapping
    {
        private string keyName;
        private string firstTypeName;
        private string secondTypeName;

        public TypeMapping(string keyName, string firstTypeName, string secondTypeName)
        {
            SetKeyName(keyName);
            SetFirstTypeName(firstTypeName);
            SetSecondTypeName(secondTypeName);
        }

        public string GetKeyName()
        {
            return keyName;
        }

        public void SetKeyName(string value)
        {
            keyName = value;
        }

        public string GetFirstTypeName()
        {
            return firstTypeName;
        }

        public void SetFirstTypeName(string value)
        {
            firstTypeName = value;
        }

        public string GetSecondTypeName()
        {
            return secondTypeName;
        }

        public void SetSecondTypeName(string value)
        {
            secondTypeName = value;
        }
    }
}
