using System.Collections.Generic;

/// <summary>
/// Holds the log entries of this run, which the log viewer replays when its filter changes.
/// </summary>
public static class DiagnosticsHost
{
	public static class Log2
	{
		public static readonly List<(LogLevel5, string)> Entries = new List<(LogLevel5, string)>();
	}
}
