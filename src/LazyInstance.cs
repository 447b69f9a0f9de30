/// <summary>
/// Resolves a provider type by name on first use; creation runs once even when threads race, and
/// its result, including null, is cached.
/// </summary>
internal sealed class LazyInstance<T> where T : class
{
    #region Public instance constructors

    public LazyInstance(
        System.String typeName,
        System.Boolean isDisabled = false)
    {
        LazyInstance<T>.TypeActivator activator = new LazyInstance<T>.TypeActivator();
        activator.typeName = typeName;
        this.isDisabled = isDisabled;
        provider = new System.Lazy<IReferenceProvider<T>>(new System.Func<IReferenceProvider<T>>(activator.CreateInstance), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
    }

    #endregion
    #region Public instance methods

    /// <summary>
    /// Throws NotSupportedException when disabled, in design mode, during shutdown, or when the
    /// type cannot be resolved. Checks run before the Lazy, so no load is attempted in those
    /// states.
    /// </summary>
    public T GetInstance()
    {
        if (isDisabled)
        {
            throw new System.NotSupportedException(StringResolver.GetString(-1079710996));
        }
        else
        {
            if (HostState.IsDesignMode())
            {
                throw new System.NotSupportedException(StringResolver.GetString(-1079711061));
            }
            else
            {
                if (HostState.IsShuttingDown())
                {
                    throw new System.NotSupportedException(StringResolver.GetString(-1079711122));
                }
                else
                {
                    IReferenceProvider<T> reference = provider.Value;
                    if (reference == null)
                    {
                        throw new System.NotSupportedException(StringResolver.GetString(-1079711189));
                    }
                    else
                    {
                        return reference.Resolve();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The non-throwing form returns null for the same cases. Any exception from creation or
    /// Resolve is swallowed, and Lazy caches a creation exception, so it recurs on every call.
    /// </summary>
    public T TryGetInstance()
    {
        if (isDisabled || HostState.IsShuttingDown() || HostState.IsDesignMode())
        {
            return default(T);
        }
        try
        {
            IReferenceProvider<T> reference = provider.Value;
            T result;
            if (reference == null)
            {
                result = default(T);
            }
            else
            {
                result = reference.Resolve();
            }
            return result;
        }
        catch
        {
            return default(T);
        }
    }

    #endregion
    #region Private instance nonconstant fields

    private readonly System.Boolean isDisabled;
    private readonly System.Lazy<IReferenceProvider<T>> provider;

    #endregion
    #region Private classes

    private sealed class TypeActivator
    {
        #region Public instance methods

        internal IReferenceProvider<T> CreateInstance()
        {
            // Type.GetType returns null for names it cannot find. A type that does not implement
            // IReferenceProvider<T> also yields null through the as cast.
            System.Type type = System.Type.GetType(typeName);
            if (type != null)
            {
                return System.Activator.CreateInstance(type) as IReferenceProvider<T>;
            }
            else
            {
                return null;
            }
        }
        #endregion
        #region Public instance nonconstant fields

        public System.String typeName;
        #endregion
    }

    #endregion
}
