/// <summary>
/// Anything that exposes a root IResettable2 object.
/// </summary>
internal interface IHasRoot
{
    IResettable2 Root();
}
