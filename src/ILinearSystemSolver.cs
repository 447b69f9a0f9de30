/*
 * Solver for MathNet types that takes the matrix in Initialize, separately from the two vectors
 * passed to Solve.
 */
using System;
using MathNet.Numerics.LinearAlgebra;

internal interface ILinearSystemSolver<T0> where T0 : struct, IEquatable<T0>, IFormattable
{
	void Initialize(Matrix<T0> p0);

	void Solve(Vector<T0> p0, Vector<T0> p1);
}
