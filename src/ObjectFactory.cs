/*
 * Creates objects of a runtime type from an argument array. It picks a constructor that fits the
 * arguments' runtime types, compiles an expression-tree delegate that calls it, and caches that
 * delegate. Both Create overloads go through GetOrCreateConstructor, which hashes the target type
 * together with the argument types and calls BuildConstructor only on a cache miss.
 * BuildConstructor uses FindConstructor to choose among all instance constructors, public or not.
 * Value types only ever get their default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

/// <summary>
/// 构造 实例 对象...
/// </summary>
internal sealed partial class ObjectFactory
{
    /// <summary>
    /// 缓存的实例...
    /// </summary>
    private readonly Dictionary<int, Func<object[], object>> cache = new Dictionary<int, Func<object[], object>>();

    public ObjectFactory()
    {
    }

    /// <summary>
    /// 创建指定类型的实例...
    /// </summary>
    /// <typeparam name="T">要创建的对象实例的类型...</typeparam>
    /// <param name="args">构造函数的参数...</param>
    /// <returns>新建指定类型的实例...</returns>
    /// <exception cref="MissingMethodException">有任意的构造函数与参数不匹配时报错...</exception>
    /// <exception cref="AmbiguousMatchException">为类型找到了多个构造函数...</exception>
    public T Create<T>(object[] args)
    {
        // Passes typeof(T), so this shares cached delegates with Create(Type, object[]) calls for
        // the same type and argument types.
        T result = (T)this.Create(typeof(T), args);
        return result;
    }

    /// <summary>
    /// 创建指定类型的实例...
    /// </summary>
    /// <param name="type">要创建的对象实例的类型...</param>
    /// <param name="args">构造函数的参数...</param>
    /// <returns>新建指定类型的实例...</returns>
    /// <exception cref="MissingMethodException">有任意的构造函数与参数不匹配时报错...</exception>
    /// <exception cref="AmbiguousMatchException">为类型找到了多个构造函数...</exception>
    public object Create(Type type, object[] args)
    {
        // The same args array serves both the lookup and the call, so the delegate converts
        // exactly the values whose types chose the constructor.
        object result = this.GetOrCreateConstructor(type, args)(args);
        return result;
    }

    /// <summary>
    /// 获取 构造函数 的缓存 或 创建 方法 对象...
    /// </summary>
    /// <param name="type">要创建的对象类型...</param>
    /// <param name="args">构造函数的参数...</param>
    /// <returns>构造函数对象...</returns>
    /// <exception cref="MissingMethodException">有任意的构造函数与参数不匹配时报错...</exception>
    /// <exception cref="AmbiguousMatchException">为类型找到了多个构造函数...</exception>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private Func<object[], object> GetOrCreateConstructor(Type type, object[] args)
    {
        // The key depends on argument runtime types, not values: { 1 } and { 2 } share one
        // delegate, while { 1 } and { 1L } get separate ones.
        Type[] argumentTypes = ObjectFactory.GetArgumentTypes(args);
        int key = ObjectFactory.CombineHash(type, argumentTypes);
        Func<object[], object> result;
        // On a miss the delegate is compiled and stored, and later calls with the same key skip
        // reflection and compilation. If BuildConstructor throws, nothing is cached.
        if (!this.cache.TryGetValue(key, out result))
        {
            result = ObjectFactory.BuildConstructor(type, argumentTypes);
            this.cache[key] = result;
        }
        return result;
    }

    /// <summary>
    /// 转换 构造函数参数 的类型为运行时的数组...
    /// </summary>
    /// <param name="args">构造函数的参数...</param>
    /// <returns>构造函数参数 的类型 的运行时数组...</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Type[] GetArgumentTypes(object[] args)
    {
        // A null args array throws NullReferenceException here; an empty one gives an empty type
        // array and selects a parameterless constructor.
        Type[] array = new Type[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            // null has no runtime type, so it is recorded as object; FindConstructor accepts that
            // for any reference-type parameter but never for a value-type one.
            array[i] = (args[i]?.GetType() ?? typeof(object));
        }
        return array;
    }

    /// <summary>
    /// 获取 哈希码 的整合...
    /// </summary>
    /// <param name="type">数据类型...</param>
    /// <param name="argumentTypes">数据类型数组...</param>
    /// <returns>整数数据类型 与 数据类型数组 的合并代码值...</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int CombineHash(Type type, Type[] argumentTypes)
    {
        // The target type's hash comes first and then each argument type in position, so swapping
        // two argument types changes what is hashed.
        HashCode hash = default(HashCode);
        hash.Add(type.GetHashCode());
        for (int i = 0; i < argumentTypes.Length; i++)
        {
            hash.Add(argumentTypes[i].GetHashCode());
        }
        return hash.ToHashCode();
    }

    /// <summary>
    /// 整合 静态方法 创建 新的方法对象...
    /// </summary>
    /// <param name="type">数据类型...</param>
    /// <param name="argumentTypes">数据类型数组...</param>
    /// <returns>用于构建实例的 方法委托...</returns>
    /// <exception cref="MissingMethodException">数组类型的数量与 形参 的数量不匹配...</exception>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Func<object[], object> BuildConstructor(Type type, Type[] argumentTypes)
    {
        // The lambda's single parameter is the object[] later passed to Create.
        ParameterExpression parameterExpression = Expression.Parameter(typeof(object[]), StringResolver.GetString(-1079762822));
        Expression expression;
        if (type.IsValueType)
        {
            // Only the no-argument case is served, by boxing default(type). Any arguments throw
            // MissingMethodException, even when the struct declares a matching constructor.
            if (argumentTypes.Length != 0)
            {
                throw ObjectFactory.CreateMissingMethodException(type, argumentTypes);
            }
            expression = Expression.Convert(Expression.Default(type), typeof(object));
        }
        else
        {
            ConstructorInfo constructorInfo = ObjectFactory.FindConstructor(type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), type, argumentTypes);
            ParameterInfo[] parameters = constructorInfo.GetParameters();
            Type[] array = new Type[parameters.Length];
            for (int num = 0; num < parameters.Length; num++)
            {
                array[num] = parameters[num].ParameterType;
            }
            List<Expression> list = new List<Expression>();
            for (int i = 0; i < array.Length; i++)
            {
                Type parameterType = array[i];
                // Each argument is read by position and converted to the declared parameter type,
                // which unboxes value types and casts reference types.
                UnaryExpression item = Expression.Convert(Expression.ArrayIndex(parameterExpression, Expression.Constant(i)), parameterType);
                list.Add(item);
            }
            expression = Expression.New(constructorInfo, list);
        }
        // Compile runs once per cache key.
        return Expression.Lambda<Func<object[], object>>(expression, new ParameterExpression[]
        {
            parameterExpression
        }).Compile();
    }

    /// <summary>
    /// 获取不会发生任何 模棱两可的 构造函数...
    /// </summary>
    /// <param name="constructors">所有的构造函数...</param>
    /// <param name="type">要创建的对象类型...</param>
    /// <param name="argumentTypes">传入参数的类型...</param>
    /// <returns>构造函数...</returns>
    /// <exception cref="MissingMethodException">有任意的构造函数与参数不匹配时报错...</exception>
    /// <exception cref="AmbiguousMatchException">为类型找到了多个构造函数...</exception>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static ConstructorInfo FindConstructor(ConstructorInfo[] constructors, Type type, Type[] argumentTypes)
    {
        // quality is reset per constructor and only lowered by its parameters, so a
        // parameterless constructor counts as exact.
        MatchQuality quality = MatchQuality.Exact;
        // Only constructors with exactly as many parameters as arguments are considered; optional
        // parameters and params arrays are not expanded.
        List<ConstructorInfo> list = new List<ConstructorInfo>();
        for (int i = 0; i < constructors.Length; i++)
        {
            ConstructorInfo constructorInfo = constructors[i];
            ParameterInfo[] parameters = constructors[i].GetParameters();
            if (parameters.Length == argumentTypes.Length)
            {
                quality = MatchQuality.Exact;
                for (int num = 0; num < parameters.Length && num < argumentTypes.Length; num++)
                {
                    Type parameterType = parameters[num].ParameterType;
                    Type argumentType = argumentTypes[num];
                    if (argumentType == parameterType)
                    {
                        // An exact parameter keeps the quality the earlier ones left (Exact or Compatible).
                    }
                    else
                    {
                        // A value-type parameter needs an exact type match: a boxed int does not
                        // fit a long parameter, and null does not fit an int parameter.
                        if (parameterType.IsValueType)
                        {
                            quality = MatchQuality.None;
                            break;
                        }
                        // A reference-type parameter accepts any assignable argument type, and an
                        // object argument type, including null, is let through.
                        if (!(parameterType.IsAssignableFrom(argumentType) || argumentType == typeof(object)))
                        {
                            quality = MatchQuality.None;
                            break;
                        }
                        quality = MatchQuality.Compatible;
                    }
                }
                // The first exact match in GetConstructors order is returned at once, ahead of any
                // compatible constructors found earlier.
                if (quality == MatchQuality.Exact)
                {
                    return constructorInfo;
                }
                if (quality == MatchQuality.Compatible)
                {
                    list.Add(constructorInfo);
                }
            }
        }
        // Without an exact match, a single compatible constructor is used. Two or more throw, for
        // example a MemoryStream argument against constructors taking Stream and IDisposable.
        if (list.Count == 1)
        {
            return list[0];
        }
        if (list.Count > 1)
        {
            throw new AmbiguousMatchException();
        }
        throw ObjectFactory.CreateMissingMethodException(type, argumentTypes);
    }

    /// <summary>
    /// 创建指定类型的 无匹配方法 显示异常列表消息...
    /// </summary>
    /// <param name="type">异常的类型...</param>
    /// <param name="argumentTypes">异常参数的类型...</param>
    /// <returns>现有的异常与参数类型...</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static MissingMethodException CreateMissingMethodException(Type type, Type[] argumentTypes)
    {
        // The message lists the type's full name and each argument type's full name, joined by
        // resolved separator strings.
        string str = type.FullName + StringResolver.GetString(-1079766996) + string.Join(StringResolver.GetString(-1079767004), argumentTypes.Select(t => t.FullName)) + StringResolver.GetString(-1079766981);
        return new MissingMethodException(StringResolver.GetString(-1079766989) + str + StringResolver.GetString(-1079761456));
    }
}
