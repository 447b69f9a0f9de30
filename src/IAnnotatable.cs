/*
 * Contract exposing a key, an optional fallback key, metadata, a label, a description and optional
 * settings.
 */
#nullable enable

internal interface IAnnotatable
{
    LogLevel4 Key();
    LogLevel4? FallbackKey();
    Bucket Metadata();
    string Label();
    string? Description { get; }
    LogSeverity2? Offset();
    bool? IsEnabled();
}
