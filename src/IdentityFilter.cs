internal sealed partial class IdentityFilter : ComponentBase, IScalarOperations<double>, IScalarOperations<float>, IScalarOperations<System.Numerics.Complex>, IScalarOperations<MathNet.Numerics.Complex32>
{
    /// <summary>
    /// One shared instance, created with the type and handed out by GetInstance.
    /// </summary>
    private static readonly IdentityFilter Instance = new IdentityFilter();

    public static IdentityFilter GetInstance() => Instance;

    /// <summary>
    /// Always reports itself available; Initialize and Dispose do nothing, so the shared instance
    /// needs no setup or cleanup.
    /// </summary>
    public bool IsAvailable() => true;

    public void Initialize()
    {
    }

    public void Dispose()
    {
    }

    public override string ToString() => StringResolver.GetString(-1079709358);
}
