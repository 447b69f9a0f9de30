using System;

/// <summary>
/// Inherited = true, so subclasses of a marked class carry the same binding kind unless they
/// declare their own. AllowMultiple = false allows only one binding kind per class.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
internal sealed class ContextBindingAttribute : Attribute, IApplicable
{
  private MemberKinds target;

  public ContextBindingAttribute(MemberKinds target)
  {
    SetTarget(target);
  }

  public MemberKinds GetTarget()
  {
    return target;
  }

  private void SetTarget(MemberKinds value)
  {
    target = value;
  }

  /// <summary>
  /// Forwards the stored binding kind to the given target.
  /// </summary>
  public void Apply(AttributeTarget attributeTarget)
  {
    attributeTarget.__nf42b369367be5e8125f7050e(GetTarget());
  }
}
