/*
 * Iterative-solver monitor over MathNet vectors: Solve takes the iteration number with the
 * solution, source and residual vectors and returns a MathNet IterationStatus through the
 * SolverStatus alias. GetLevel reports a status, and Reset and Clone support reuse.
 */
#pragma warning disable
using SolverStatus = MathNet.Numerics.LinearAlgebra.Solvers.IterationStatus;
internal interface IVectorSolver<T> where T : struct, global::System.IEquatable<T>, global::System.IFormattable
{
    SolverStatus Solve(int iteration, global::MathNet.Numerics.LinearAlgebra.Vector<T> solution, global::MathNet.Numerics.LinearAlgebra.Vector<T> source, global::MathNet.Numerics.LinearAlgebra.Vector<T> residual);

    SolverStatus GetLevel();

    void Reset();

    IVectorSolver<T> Clone();
}
#pragma warning restore
