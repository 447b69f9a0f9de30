/*
 * Trace sink with a TraceLevel threshold and a Trace call taking an optional exception.
 */
using System;
using System.Diagnostics;

internal interface ITraceWriter
{
	TraceLevel GetTraceLevel();

	void Trace(TraceLevel p0, string p1, Exception? p2);
}
