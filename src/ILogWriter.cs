/*
 * Log sink: callers can check IsEnabled for a level before writing a message with an optional
 * exception and arguments.
 */
using System;

internal interface ILogWriter
{
	bool IsEnabled(LogLevel3 p0);

	void Write(LogLevel3 p0, string p1, Exception? p2, object?[] p3);
}
