/*
 * Attribute that marks a class with a single character and copies it into an AttributeTarget
 * through SetCharacter when WriteTo is called; derived classes inherit it.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
internal sealed class CharAttribute : Attribute, IApplicable
{
    private char _value;

    public CharAttribute(char value)
    {
        SetValue(value);
    }

    public char GetValue()
    {
        return _value;
    }

    private void SetValue(char value)
    {
        _value = value;
    }

    public void WriteTo(AttributeTarget target)
    {
        target.SetCharacter(GetValue());
    }
}
