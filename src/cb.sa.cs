/*
 * Marks a class with one name that subclasses inherit; Report hands that name to the given
 * AttributeTarget through a single call.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
internal sealed class NameAttribute : Attribute, IApplicable
{
    private string name;

    public NameAttribute(string name)
    {
        SetName(name);
    }

    public string GetName()
    {
        return name;
    }

    private void SetName(string value)
    {
        name = value;
    }

    public void Report(AttributeTarget target)
    {
        target.__ne65cf32eb7d10795ebd3f191(GetName());
    }
}
