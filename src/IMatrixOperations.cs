/*
 * Solver contract over MathNet matrices and vectors of a struct element type T. Solve returns its
 * result, while SolveInPlace writes into the result argument.
 */
#pragma warning disable
internal interface IMatrixOperations<T> where T : struct, global::System.IEquatable<T>, global::System.IFormattable
{
    /// <summary>
    /// T carries the constraints of MathNet numeric element types: a struct that is equatable and
    /// formattable.
    /// </summary>
    global::MathNet.Numerics.LinearAlgebra.Matrix<T> Solve(global::MathNet.Numerics.LinearAlgebra.Matrix<T> input);

    void SolveInPlace(global::MathNet.Numerics.LinearAlgebra.Matrix<T> input, global::MathNet.Numerics.LinearAlgebra.Matrix<T> result);

    global::MathNet.Numerics.LinearAlgebra.Vector<T> Solve(global::MathNet.Numerics.LinearAlgebra.Vector<T> input);

    void SolveInPlace(global::MathNet.Numerics.LinearAlgebra.Vector<T> input, global::MathNet.Numerics.LinearAlgebra.Vector<T> result);
}
#pragma warning restore
