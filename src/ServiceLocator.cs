internal sealed class ServiceLocator : IInstanceFactory
{

    #region Static constructor

    /// <summary>
    /// The shared default accepts every type and sends each request through one lock around a
    /// single ObjectFactory, so concurrent callers of the default never use that factory at the
    /// same time.
    /// </summary>
    static ServiceLocator()
    {
        ServiceLocator.LockedInvoker invoker = new ServiceLocator.LockedInvoker();
        invoker.resolver = new ObjectFactory();
        invoker.lockObject = new System.Object();
        defaultInstance = new ServiceLocator(
            (System.Type type) =>
            {
                return true;
            },
            new System.Func<System.Type, System.Object[], System.Object>(invoker.InvokeLocked),
            true);
    }

    #endregion
    #region Public instance constructors

    /// <summary>
    /// Parameterless form: every type passes the filter and goes to this instance's own
    /// ObjectFactory, with no lock.
    /// </summary>
    public ServiceLocator()
    {
        // The accept-all filter is created once and cached in SharedDefaults, so later instances
        // reuse the same delegate.
        System.Func<System.Type, System.Boolean> returnTrue = ServiceLocator.SharedDefaults.DefaultFilter ?? (ServiceLocator.SharedDefaults.DefaultFilter = (System.Type type) =>
        {
            return true;
        }
        );

        SetTypeFilter(returnTrue);
        SetFactory(new System.Func<System.Type, System.Object[], System.Object>(CreateDefault));
        SetEnabled(true);
    }

    /// <summary>
    /// Both delegates are required; isEnabled only matters for types the filter rejects.
    /// </summary>
    public ServiceLocator(
        System.Func<System.Type, System.Boolean> typeFilter,
        System.Func<System.Type, System.Object[], System.Object> factory,
        System.Boolean isEnabled = true)
    {
        if (typeFilter == null)
        {
            throw new System.ArgumentNullException(StringResolver.GetString(-1079765025));
        }
        else
        {
            SetTypeFilter(typeFilter);
            if (factory == null)
            {
                throw new System.ArgumentNullException(StringResolver.GetString(-1079765036));
            }
            else
            {
                SetFactory(factory);
                SetEnabled(isEnabled);
                return;
            }
        }
    }

    #endregion
    #region Public static methods

    public static IInstanceFactory GetDefault()
    {
        return ServiceLocator.defaultInstance;
    }

    /// <summary>
    /// Replaces the process-wide default for all later GetDefault callers; null is rejected so
    /// GetDefault never returns null after this call.
    /// </summary>
    public static void SetDefault(
        IInstanceFactory instance)
    {
        if (instance == null)
        {
            throw new System.InvalidOperationException(StringResolver.GetString(-1079765015));
        }
        else
        {
            ServiceLocator.defaultInstance = instance;
            return;
        }
    }

    #endregion
    #region Private static nonconstant fields

    private static IInstanceFactory defaultInstance;

    #endregion
    #region Private instance nonconstant fields

    private readonly ObjectFactory objectFactory = new ObjectFactory();
    private System.Boolean isEnabled;
    private System.Func<System.Type, System.Boolean> typeFilter;
    private System.Func<System.Type, System.Object[], System.Object> factory;

    #endregion
    #region Public instance properties

    public System.Boolean IsEnabled()
    {
        return isEnabled;
    }

    private void SetEnabled(
        System.Boolean value)
    {
        isEnabled = value;
    }

    public System.Func<System.Type, System.Boolean> GetTypeFilter()
    {
        return typeFilter;
    }

    private void SetTypeFilter(
        System.Func<System.Type, System.Boolean> value)
    {
        typeFilter = value;
    }

    public System.Func<System.Type, System.Object[], System.Object> GetFactory()
    {
        return factory;
    }

    private void SetFactory(
        System.Func<System.Type, System.Object[], System.Object> value)
    {
        factory = value;
    }

    #endregion
    #region Public instance methods

    /// <summary>
    /// Types the filter accepts go to the configured factory. Rejected types fall back to the
    /// private ObjectFactory when enabled, and otherwise throw with the type's full name.
    /// </summary>
    public System.Object Create(
        System.Type type,
        params System.Object[] args)
    {
        if (GetTypeFilter().Invoke(type))
        {
            return GetFactory().Invoke(type, args);
        }
        else
        {
            if (IsEnabled())
            {
                return objectFactory.Create(type, args);
            }
            else
            {
                throw new ExceptionBase(StringResolver.GetString(-1079758776) + type.FullName + StringResolver.GetString(-1079765117));
            }
        }
    }

    /// <summary>
    /// The cast throws InvalidCastException if the factory returns an object that is not a T.
    /// </summary>
    public T Create<T>(
        params System.Object[] args)
    {
        return (T)Create(typeof(T), args);
    }

    #endregion
    #region Private instance methods

    private System.Object CreateDefault(
        System.Type type,
        System.Object[] args)
    {
        return objectFactory.Create(type, args);
    }

    #endregion
    #region Nested types

    /// <summary>
    /// Serializes calls into the shared resolver through Monitor, releasing only when the lock was
    /// actually taken.
    /// </summary>
    private sealed class LockedInvoker
    {
        public System.Object lockObject;
        public ObjectFactory resolver;
        internal System.Object InvokeLocked(
            System.Type type,
            System.Object[] args)
        {
            System.Object lockTarget = lockObject;
            System.Boolean lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockTarget, ref lockTaken);
                return resolver.Create(type, args);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockTarget);
                }
            }
        }
    }

    [System.Serializable]
    private sealed class SharedDefaults
    {
        #region Public static constant fields

        public static readonly ServiceLocator.SharedDefaults Instance = new ServiceLocator.SharedDefaults();

        #endregion
        #region Public static nonconstant fields

        public static System.Func<System.Type, System.Boolean> DefaultFilter;
        #endregion
    }

    #endregion
}

[System.AttributeUsageAttribute(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
internal sealed class ToggleAttribute2 : System.Attribute, IApplicable
{
    #region Public instance constructors

    public ToggleAttribute2(
        System.Boolean enabled)
    {
        SetEnabled(enabled);
    }

    #endregion
    #region Public instance methods

    public System.Boolean Enabled
    {
        get
        {
            return enabled;
        }
    }

    public void Apply(
        AttributeTarget target)
    {
        target.IsEnabled = Enabled;
    }

    #endregion
    #region Private instance methods

    private void SetEnabled(
        System.Boolean value)
    {
        enabled = value;
    }

    #endregion
    #region Private instance nonconstant fields

    private System.Boolean enabled;
    #endregion
}
