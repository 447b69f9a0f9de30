/// <summary>
/// Hands out the two IVectorSource implementations so callers do not depend on the concrete types.
/// </summary>
internal static class SolverFactory
{
    #region Public static methods

    public static IVectorSource CreateDefaultSolver()
    {
        return new DefaultSolver();
    }

    public static IVectorSource CreateAlternateSolver()
    {
        return new SolverStep();
    }

    #endregion
}
