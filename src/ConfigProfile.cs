/// <summary>
/// Profile whose merge only fills gaps: values this profile already has win over the other's.
/// </summary>
internal sealed class ConfigProfile : IAnnotatable, RecordBase, IValueSupplier<ConfigProfile>, IMergeable<ConfigProfile>, IValueReceiver
{

    #region Public instance constructors

    public ConfigProfile()
    {
    }

    #endregion
    #region Private static nonconstant fields

    /// <summary>
    /// Although listed under static fields, this is an instance field. Duplicate does not copy it.
    /// </summary>
    private System.String label;

    #endregion
    #region Private instance nonconstant fields

    private LogLevel4 primaryTag;
    private LogLevel4? secondaryTag;
    private Bucket options;
    private System.String description = System.String.Empty;
    private LogSeverity2? priority;
    private System.Boolean? isPinned;

    #endregion
    #region Public instance properties

    public LogLevel4 PrimaryTag
    {
        get
        {
            return primaryTag;
        }
        set
        {
            primaryTag = value;
        }
    }

    public LogLevel4? SecondaryTag
    {
        get
        {
            return secondaryTag;
        }
        set
        {
            secondaryTag = value;
        }
    }

    public Bucket Options
    {
        get
        {
            return options;
        }
        set
        {
            options = value;
        }
    }

    public System.String Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }

    public System.String Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }

    public LogSeverity2? Priority
    {
        get
        {
            return priority;
        }
        set
        {
            priority = value;
        }
    }

    public System.Boolean? IsPinned
    {
        get
        {
            return isPinned;
        }
        internal set
        {
            isPinned = value;
        }
    }

    #endregion
    #region Public instance methods

    internal ConfigProfile Duplicate()
    {
        return ((IValueSupplier<ConfigProfile>)this).Get();
    }

    /// <summary>
    /// This is a shallow copy: Options is shared by reference whenever Bucket is a reference type.
    /// </summary>
    ConfigProfile IValueSupplier<ConfigProfile>.Get()
    {
        ConfigProfile result = new ConfigProfile();
        result.PrimaryTag = PrimaryTag;
        result.SecondaryTag = SecondaryTag;
        result.Options = Options;
        result.Description = Description;
        result.Priority = Priority;
        result.IsPinned = IsPinned;
        return result;
    }

    internal void Absorb(
        ConfigProfile other)
    {
        ((IMergeable<ConfigProfile>)this).Merge(other);
    }

    /// <summary>
    /// Sources that are not ConfigProfile are ignored silently.
    /// </summary>
    void IValueReceiver.Merge(
        System.Object source)
    {
        ConfigProfile other = source as ConfigProfile;
        if (other != null)
        {
            ((IMergeable<ConfigProfile>)this).Merge(other);
        }
    }

    /// <summary>
    /// other must not be null. An enum or value at its default, a null nullable, or a blank
    /// Description counts as unset and takes other's value.
    /// </summary>
    void IMergeable<ConfigProfile>.Merge(
        ConfigProfile other)
    {
        PrimaryTag = PrimaryTag == default(LogLevel4) ? other.PrimaryTag : PrimaryTag;
        if (!SecondaryTag.HasValue)
        {
            SecondaryTag = other.SecondaryTag;
        }
        Options = Options == default(Bucket) ? other.Options : Options;
        Description = System.String.IsNullOrWhiteSpace(Description) ? other.Description : Description;
        if (!Priority.HasValue)
        {
            Priority = other.Priority;
        }
        if (!IsPinned.HasValue)
        {
            IsPinned = other.IsPinned;
        }
    }

    #endregion
    #region Private static classes

    private static class JsonConverters
    {
        #region Private static nonconstant fields

        public static System.Func<System.Text.Json.JsonElement, LogLevel4> CutConverter;

        public static System.Func<System.Text.Json.JsonElement, Bucket> OptionsConverter;

        #endregion
    }
    #endregion
}
