/*
 * Finds every concrete, visible class or struct in an assembly that implements IConverterSet<T>
 * and creates one instance of each through its parameterless constructor. It then drops instances
 * whose two type-returning members match any excluded type, and orders the rest by the ratio of
 * two of their values. The entry points differ only in how they get the assembly; the discover
 * methods use this class's own assembly and never ignore failures.
 */
using System.Linq;

static class PluginLoader<T> where T : struct, System.IEquatable<T>, System.IFormattable
{
    public static System.Collections.Generic.IEnumerable<IConverterSet<T>> LoadFromTypeAssembly(System.Type assembly, bool ignore, System.Type[] interfaces)
    {
        return LoadFromAssembly(assembly.Assembly, ignore, interfaces);
    }

    public static System.Collections.Generic.IEnumerable<IConverterSet<T>> LoadFromAssembly(System.Reflection.Assembly assembly, bool ignore, System.Type[] interfaces)
    {
        var ti = typeof(IConverterSet<T>);

        // Rejects abstract types (which in reflection also covers interfaces and static classes),
        // enums and types not visible outside their assembly.
        var Where = new System.Func<System.Type, bool>(
        delegate (System.Type int2)
        {
            if (int2.IsAbstract)
            {
                return false;
            }

            System.Type int1 = int2;

            if (int1.IsEnum)
            {
                return false;
            }

            System.Type inte = int2;

            if (inte.IsInterface)
            {
                return false;
            }

            return int2.IsVisible;
        }
        );

        var Where2 = new System.Func<System.Type, bool>(

        delegate (System.Type t0)
        {
            System.Type[] ee = t0.GetInterfaces();

            // True when some implemented interface is IConverterSet<T> itself or derives from it.
            return ee.Any(ti.IsAssignableFrom);
        }

        );

        // GetTypes runs outside the try below, so a type-load failure here propagates even when
        // ignore is true.
        var tt = from type in assembly.GetTypes().Where(Where).Where(Where2) select type;

        System.Collections.Generic.List<IConverterSet<T>> it = new System.Collections.Generic.List<IConverterSet<T>>();

        foreach (var item in tt)
        {
            try
            {
                // Every matching type is instantiated eagerly; a missing parameterless constructor
                // or a failed cast lands in the catch, and the type is skipped only when ignore is
                // true.
                it.Add((IConverterSet<T>)System.Activator.CreateInstance(item));
            }
            catch
            {
                if (ignore == false)
                {
                    throw;
                }
            }
        }

        System.Collections.Generic.List<System.Type> excluded = new System.Collections.Generic.List<System.Type>(interfaces);

        var wh = new System.Func<IConverterSet<T>, bool>(
        delegate (IConverterSet<T> t)
        {
            // An instance is kept only if neither returned type can be assigned to any excluded
            // type; with an empty exclusion array every instance passes.
            return !excluded.Any(e => e.IsAssignableFrom(t.__n5311d7238b795d48cf312b57()) || e.IsAssignableFrom(t.__n55f4a9ecee4c53816418cda6()));
        }
        );

        var r = new System.Func<IConverterSet<T>, double>(
        delegate (IConverterSet<T> item)
        {
            var a = item.__n98283e32e805b6c08a94b993();
            var b = item.__nfd5eaacd8b2f8bde8dd42bd8();
            var c = a / b;
            return c;
        }
        );

        // Filtering and sorting are deferred, so they run again each time the result is
        // enumerated, over the already-built list.
        System.Collections.Generic.IEnumerable<IConverterSet<T>> itr = it.Where(wh).OrderBy(r);

        return itr;
    }

    public static System.Collections.Generic.IEnumerable<IConverterSet<T>> LoadFromAssemblyName(System.Reflection.AssemblyName assembly, bool ignore, System.Type[] interfaces)
    {
        return LoadFromAssembly(System.Reflection.Assembly.Load(assembly.FullName), ignore, interfaces);
    }

    public static System.Collections.Generic.IEnumerable<IConverterSet<T>> DiscoverFromOwnAssembly(System.Type[] interfaces)
    {
        System.Type current = typeof(PluginLoader<T>);
        return LoadFromTypeAssembly(current, false, interfaces);
    }

    public static System.Collections.Generic.IEnumerable<IConverterSet<T>> DiscoverAll()
    {
        System.Type current = typeof(PluginLoader<T>);
        return LoadFromTypeAssembly(current, false, System.Array.Empty<System.Type>());
    }
}
