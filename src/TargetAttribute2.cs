/*
 * Class attribute, inherited by subclasses and allowed once per class, that carries an
 * InvalidCharMode and, when Report is called, writes it onto the given AttributeTarget.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
internal sealed class TargetAttribute2 : Attribute, IApplicable
{
    private InvalidCharMode _target;

    public TargetAttribute2(InvalidCharMode target) => SetTarget(target);

    public InvalidCharMode GetTarget()
    {
        TargetAttribute2 attribute = this;

        InvalidCharMode target = attribute._target;
        return target;
    }

    private void SetTarget(InvalidCharMode target) => _target = target;

    public void Report(AttributeTarget target)
    {
        AttributeTarget current = target;
        current.SetInvalidCharMode(GetTarget());
    }
}
