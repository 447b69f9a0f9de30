/*
 * Solves weighted least squares through the normal equations (XᵀWX)β = XᵀWy, factoring XᵀWX by
 * Cholesky, which needs that matrix to be symmetric positive definite.
 */
using System;using MathNet.Numerics.LinearAlgebra;

/// <summary>
/// Weighted least-squares solving.
/// </summary>
internal static class MatrixSolver3
{
    public static Vector<T> SolveVector<T>(Matrix<T> x, Vector<T> y, Matrix<T> w) where T : struct, IEquatable<T>, IFormattable
    {
        return x.TransposeThisAndMultiply(w * x).Cholesky().Solve(x.TransposeThisAndMultiply(w * y));
    }

    public static Matrix<T> SolveMatrix<T>(Matrix<T> x, Matrix<T> y, Matrix<T> w) where T : struct, IEquatable<T>, IFormattable
    {
        return x.TransposeThisAndMultiply(w * x).Cholesky().Solve(x.TransposeThisAndMultiply(w * y));
    }

    public static T[] SolveFromArrays<T>(T[][] x, T[] y, T[] w, bool intercept) where T : struct, IEquatable<T>, IFormattable
    {
        Matrix<T> predictor = Matrix<T>.Build.DenseOfRowArrays(x);
        if (intercept)
        {
            // Prepends a column of ones so the first coefficient returned is the intercept; with
            // two predictors the result has three entries.
            predictor = predictor.InsertColumn(0, Vector<T>.Build.Dense(predictor.RowCount, Vector<T>.One));
        }
        Vector<T> response = Vector<T>.Build.Dense(y);
        // Each row's weight becomes one diagonal entry, so w needs one value per row of x.
        Matrix<T> weights = Matrix<T>.Build.Diagonal(w);
        return predictor.TransposeThisAndMultiply(weights * predictor).Cholesky().Solve(predictor.TransposeThisAndMultiply(weights * response)).ToArray();
    }

    public static double GaussianKernel(double x)
    {
        // Unnormalized standard normal density: 1 at x = 0, about 0.607 at x = ±1.
        return Math.Exp(-0.5 * x * x);
    }
}
