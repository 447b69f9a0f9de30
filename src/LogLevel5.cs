/// <summary>
/// Six log level names, numbered 0 to 5 in declared order.
/// </summary>
public enum LogLevel5
{
    All,
    Error,
    Info,
    Warning,
    Debug,
    Admin
}
