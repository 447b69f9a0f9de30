/// <summary>
/// Contract for objects that report themselves to an AttributeTarget.
/// </summary>
internal interface IApplicable
{
    void Report(AttributeTarget target);
}
