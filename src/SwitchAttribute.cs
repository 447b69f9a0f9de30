/*
 * Class attribute carrying one boolean set at construction, which ApplyTo copies onto an
 * AttributeTarget; subclasses inherit it, and a class may carry only one.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
internal sealed class SwitchAttribute : Attribute, IApplicable {
    private bool _enabled;

    public SwitchAttribute(bool enabled) {
        SetEnabled(enabled);
    }

    public bool IsEnabled() => _enabled;

    private void SetEnabled(bool enabled) {
        _enabled = enabled;
    }

    public void ApplyTo(AttributeTarget target) {
        target.SetEnabled(IsEnabled());
    }
}
