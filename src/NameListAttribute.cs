using System;

/// <summary>
/// Carries one or more names on a method or property; several instances may be applied to the same
/// member.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
[AttributeUsageAttribute(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
internal sealed class NameListAttribute : Attribute {
    private readonly string[] _names;

    public NameListAttribute(string name) {
        this._names = new[] { name };
    }

    public NameListAttribute(params string[] names) {
        // The passed array is kept as is, and GetNames returns that same array.
        this._names = names;
    }

    public string[] GetNames() => this._names;
}
