/*
 * Severity levels starting at Debug -1, so Info is 0 and Critical 3; serialized lowercase.
 */
using System.Runtime.Serialization;

internal enum LogSeverity
{
	[EnumMember(Value = "debug")]
	Debug = -1,
	[EnumMember(Value = "info")]
	Info,
	[EnumMember(Value = "warning")]
	Warning,
	[EnumMember(Value = "error")]
	Error,
	[EnumMember(Value = "critical")]
	Critical
}
