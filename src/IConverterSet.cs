/*
 * Settings and factory for solving linear systems over a struct numeric type T. It reports the
 * source and target types, creates a step and a solver, and supplies tolerance and relaxation
 * values.
 */
#pragma warning disable
internal interface IConverterSet<T> where T : struct, global::System.IEquatable<T>, global::System.IFormattable
{
    global::System.Type GetSourceType();

    global::System.Type GetTargetType();

    ILinearSystemStep<T> CreateStep();

    ILinearSystemSolver<T> CreateSolver();

    double GetTolerance();

    double GetRelaxation();
}
#pragma warning restore
