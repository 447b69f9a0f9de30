/*
 * Log levels stored as short, Debug 0 to Fatal 4, serialized by lowercase EnumMember names.
 */
using System.Runtime.Serialization;

internal enum LogLevel3 : short
{
	[EnumMember(Value = "debug")]
	Debug,
	[EnumMember(Value = "info")]
	Info,
	[EnumMember(Value = "warning")]
	Warning,
	[EnumMember(Value = "error")]
	Error,
	[EnumMember(Value = "fatal")]
	Fatal
}
