using System;

/// <summary>
/// The program's log: every entry is kept in DiagnosticsHost.Log2 and shown in the log viewer when
/// one is open.
/// </summary>
public static class Logger
{
	public static void LogError(string message, string detail)
	{
		Write(LogLevel5.Error, string.IsNullOrEmpty(detail) ? message : message + Environment.NewLine + detail);
	}

	public static void LogException(Exception ex)
	{
		Write(LogLevel5.Error, ex.ToString());
	}

	/// <summary>
	/// An exception that was expected and handled is kept at Debug level only.
	/// </summary>
	public static void IgnoreException(Exception ex)
	{
		Write(LogLevel5.Debug, ex.ToString());
	}

	public static void LogAttention(string message, string detail)
	{
		Write(LogLevel5.Warning, string.IsNullOrEmpty(detail) ? message : message + Environment.NewLine + detail);
	}

	public static void LogSuccess(string message)
	{
		Write(LogLevel5.Info, message);
	}

	public static void LogFailure(string message)
	{
		Write(LogLevel5.Error, message);
	}

	public static void LogDebug(string message)
	{
		Write(LogLevel5.Debug, message);
	}

	private static void Write(LogLevel5 level, string message)
	{
		lock (DiagnosticsHost.Log2.Entries)
		{
			DiagnosticsHost.Log2.Entries.Add((level, message));
		}
		LogViewerControl.Current()?.AppendEntry(level, message);
	}
}
