/*
 * Attribute for classes that keeps the single character passed to its constructor and gives it to
 * an AttributeTarget when ApplyMarker runs.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
sealed class CharMarkerAttribute : Attribute, IApplicable
{
    char fc;

    public CharMarkerAttribute(char Symbol)
    {
        this.SetEnvironmentCharSymbol(EC: Symbol);
    }

    public char GetMarker() { return fc; }

    private void SetEnvironmentCharSymbol(char EC) { fc = EC; }

    public void ApplyMarker(AttributeTarget target)
    {
        target.__n3250e10a8471d6e3140c0d0d(this.GetMarker());
    }
}
