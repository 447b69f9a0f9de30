using System;
using System.Diagnostics;

internal sealed class TraceLogger : ITraceWriter
{
	private TraceLevel level;

	public TraceLevel GetTraceLevel()
	{
		return level;
	}

	public void SetLevel(TraceLevel value)
	{
		level = value;
	}

	private TraceEventType GetEventType(TraceLevel value)
	{
		switch (value)
		{
		case TraceLevel.Error:
			return TraceEventType.Error;
		case TraceLevel.Warning:
			return TraceEventType.Warning;
		case TraceLevel.Info:
			return TraceEventType.Information;
		case TraceLevel.Verbose:
			return TraceEventType.Verbose;
		default:
			throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079680088));
		}
	}

	public void Trace(TraceLevel traceLevel, string message, Exception exception)
	{
		if (traceLevel == TraceLevel.Off)
		{
			return;
		}
		TraceEventCache cache = new TraceEventCache();
		TraceEventType eventType = GetEventType(traceLevel);
		foreach (TraceListener listener in System.Diagnostics.Trace.Listeners)
		{
			if (!listener.IsThreadSafe)
			{
				lock (listener)
				{
					listener.TraceEvent(cache, StringResolver.GetString(-1079680067), eventType, 0, message);
				}
			}
			else
			{
				listener.TraceEvent(cache, StringResolver.GetString(-1079680067), eventType, 0, message);
			}
			if (System.Diagnostics.Trace.AutoFlush)
			{
				listener.Flush();
			}
		}
	}
}
