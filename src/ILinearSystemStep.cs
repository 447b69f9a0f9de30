/*
 * Single solve step for MathNet types taking a matrix, two vectors, a preconditioner and an inner
 * ILinearSystemSolver.
 */
using System;
using MathNet.Numerics.LinearAlgebra;

internal interface ILinearSystemStep<T0> where T0 : struct, IEquatable<T0>, IFormattable
{
	void Solve(Matrix<T0> p0, Vector<T0> p1, Vector<T0> p2, IPreconditioner<T0> p3, ILinearSystemSolver<T0> p4);
}
