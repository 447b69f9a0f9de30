/*
 * Stores one flag given at construction and passes it to target.__n62e9e23f56f41c90521a83a8 when
 * Apply runs; the attribute is allowed once per class and is inherited by subclasses.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
internal sealed class FlagAttribute2 : Attribute, IApplicable
{
    private bool enabled;

    public FlagAttribute2(bool enabled)
    {
        this.SetEnabled(enabled);
    }

    public bool GetEnabled()
    {
        bool result = this.enabled;
        return result;
    }

    private void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    public void Apply(AttributeTarget target)
    {
        target.__n62e9e23f56f41c90521a83a8(this.GetEnabled());
    }
}
