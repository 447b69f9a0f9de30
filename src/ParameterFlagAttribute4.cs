/*
 * Parameter attribute, at most one per parameter, whose IsEnabled returns the flag passed to its
 * constructor unchanged.
 */
using System;

[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
internal sealed class ParameterFlagAttribute4 : Attribute
{
    readonly bool negate;

    public ParameterFlagAttribute4(bool negate)
    {
        this.negate = negate;
    }

    public bool IsEnabled()
    {
        bool result = negate;
        return result;
    }
}
