/// <summary>
/// Holds a request's settings, fixed at construction and read back through getters, plus one
/// handler that starts null and is attached later by assembly-internal code; the nullable settings
/// can each be left unset.
/// </summary>
internal class RequestDescriptor : INamedSource, IAnnotatable
{
    private readonly LogLevel4 level;
    private readonly LogLevel4? secondaryLevel;
    private readonly Bucket mode;
    private readonly string label;
    private readonly string tag;
    private readonly LogSeverity2? priority;
    private readonly bool? enabled;
    /// <summary>
    /// The only field not set in the constructor, so GetHandler returns null until SetHandler runs.
    /// </summary>
    private TelemetryBackend handler;

    public RequestDescriptor(LogLevel4 level, LogLevel4? secondaryLevel, Bucket mode, string label, string tag, LogSeverity2? priority, bool? enabled)
    {
        this.level = level;
        this.secondaryLevel = secondaryLevel;
        this.mode = mode;
        this.label = label;
        this.tag = tag;
        this.priority = priority;
        this.enabled = enabled;
    }

    /// <summary>
    /// Returns the level passed to the constructor.
    /// </summary>
    public LogLevel4 GetSource()
    {
        return level;
    }

    public LogLevel4? GetSecondaryLevel()
    {
        return secondaryLevel;
    }

    public Bucket GetMode()
    {
        return mode;
    }

    public string GetLabel()
    {
        return label;
    }

    public string Tag
    {
        get { return tag; }
    }

    public LogSeverity2? GetPriority()
    {
        return priority;
    }

    public bool? GetEnabled()
    {
        return enabled;
    }

    public TelemetryBackend GetHandler()
    {
        return handler;
    }

    /// <summary>
    /// Each call replaces any handler set before.
    /// </summary>
    internal void SetHandler(TelemetryBackend handler)
    {
        this.handler = handler;
    }
}
