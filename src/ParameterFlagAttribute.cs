/*
 * Parameter attribute holding one boolean flag, fixed by its constructor and read back through
 * IsEnabled.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Parameter)]
internal sealed class ParameterFlagAttribute : Attribute {
    private readonly bool _enabled;

    public ParameterFlagAttribute(bool enabled) {
        _enabled = enabled;
    }

    public bool IsEnabled() => _enabled;
}
