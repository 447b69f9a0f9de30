/*
 * A do-nothing implementation of several logging and tracing interfaces, exposed as one shared
 * instance: getters return fixed empty, zero, null or None values, and every setter, Complete
 * overload and Add method ignores its arguments.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

internal class DefaultSink : ITraceContext, IClock, INamedSource, IAnnotatable, IKeyValueSink, IContextualLogger
{
  /// <summary>
  /// The class holds no state, so this one static instance serves every caller of GetDefault.
  /// </summary>
  private static readonly ITraceContext instance = new DefaultSink();

  public static ITraceContext GetDefault() => instance;

  public LogLevel4 GetDefaultLevel() => LogLevel4.None;

  public LogLevel4? GetMinimumLevel() => LogLevel4.None;

  public Bucket GetDefaultMode() => Bucket.Default;

  public bool? GetOptionalFlag() => null;

  public IReadOnlyDictionary<string, string> GetEmptyProperties() => ImmutableDictionary<string, string>.Empty;

  public IReadOnlyDictionary<string, object?> Metadata => ImmutableDictionary<string, object?>.Empty;

  /// <summary>
  /// Returns the zero default value rather than the current time.
  /// </summary>
  public DateTimeOffset Now() => default(DateTimeOffset);

  public DateTimeOffset? Expiry() => null;

  public bool IsExpired() => false;

  public string GetTraceId() => string.Empty;

  public void SetTraceId(string traceId)
  {
  }

  public string? Tag
  {
    get => null;
    set
    {
    }
  }

  public LogSeverity2? GetLevel() => null;

  public void SetLevel(LogSeverity2? level)
  {
  }

  /// <summary>
  /// Returning the same instance makes any child context a no-op as well, and nothing new is
  /// allocated.
  /// </summary>
  public ITraceContext Child(string name) => this;

  public void Complete()
  {
  }

  public void Complete(LogSeverity2 severity)
  {
  }

  public void Complete(Exception exception, LogSeverity2 severity)
  {
  }

  public void Complete(Exception exception)
  {
  }

  public void AddTag(string key, string value)
  {
  }

  public void AddEvent(string name)
  {
  }

  public void SetProperty(string key, object? value)
  {
  }

  public RetryPolicy GetDefaultPolicy() => RetryPolicy.None;
}
