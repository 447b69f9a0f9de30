using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Marks a parameter with a boolean flag.
/// </summary>
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Parameter)]
internal sealed class ParameterFlagAttribute5 : Attribute
{
  /// <summary>
  /// The flag value.
  /// </summary>
  private readonly bool codeGenerated;

  /// <summary>
  /// Creates a new instance of <see cref="ParameterFlagAttribute5"/>.
  /// </summary>
  /// <param name="codeGenerated">The flag value.</param>
  public ParameterFlagAttribute5(bool codeGenerated)
  {
    // Attribute arguments are compile-time constants, so each usage site fixes this flag
    // permanently.
    this.codeGenerated = codeGenerated;
  }

  /// <summary>
  /// Returns the flag value.
  /// </summary>
  /// <returns>Returns the flag value specified in the constructor.</returns>
  public bool GetFlag()
  {
    return codeGenerated;
  }
}
