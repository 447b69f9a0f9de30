/*
 * Method-only marker, not inherited, carrying a Type array and a description string.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Method, Inherited = false)]
internal sealed class RoutingAttribute : Attribute
{
	public Type[] Types;

	public string Description;
}
