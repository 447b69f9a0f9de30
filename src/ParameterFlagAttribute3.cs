/*
 * Marks a method parameter with one boolean flag, set in the constructor and read back through
 * GetFlag.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[AttributeUsage(AttributeTargets.Parameter)]
[ExcludeFromCodeCoverage, DebuggerNonUserCode]
internal sealed class ParameterFlagAttribute3 : Attribute
{
    readonly bool flag;
    public ParameterFlagAttribute3(bool flag)
    {
        this.flag = flag;
    }

    public bool GetFlag() => flag;
}
