/*
 * Computes a QR factorization of a dense complex matrix through the BLAS provider's QRFactor
 * kernel and solves systems with the cached Tau, Q and R. Both Solve overloads check full rank and
 * shapes. They require dense storage because the kernel works on raw Values arrays, then pass the
 * cached factors to QRSolveFactored.
 */
using System;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Complex;
using Complex = System.Numerics.Complex;

internal sealed partial class ComplexLuFactorization : ComplexDecompositionBase
{
    /// <summary>
    /// Computes the QR factorization of the given matrix and caches it in a new
    /// <see cref="ComplexLuFactorization"/> instance.
    /// </summary>
    /// <param name="matrix">The matrix to factor.</param>
    /// <param name="fullR">Whether the full R matrix is computed.</param>
    public static ComplexLuFactorization Factorize(DenseMatrix matrix, bool fullR)
    {
        // Tau gets one entry per min(rows, columns), Q is allocated rows×rows and R
        // columns×columns; the kernel receives a clone's array so the caller's matrix is not
        // overwritten.
        var min = Math.Min(matrix.RowCount, matrix.ColumnCount);
        var tau = new DenseVector(min);
        var qMatrix = new DenseMatrix(matrix.RowCount);
        var rMatrix = new DenseMatrix(matrix.ColumnCount);
        ((IVectorKernel<Complex>)BlasProvider.GetProvider()).QRFactor(fullR, ((DenseMatrix)matrix.Clone()).Values, matrix.RowCount, matrix.ColumnCount, tau.Values, qMatrix.Values, rMatrix.Values);
        return new ComplexLuFactorization(tau, qMatrix, rMatrix, fullR);
    }

    /// <summary>
    /// Solves every column of input in one kernel call, passing input.ColumnCount as the
    /// right-hand-side count.
    /// </summary>
    public override void Solve(Matrix<Complex> input, Matrix<Complex> result)
    {
        // Rank-deficient factors are rejected before any shape check.
        if (!IsFullRank)
        {
            throw new InvalidOperationException(StringResolver.GetString(-1079729830));
        }

        if (input.ColumnCount != result.ColumnCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722905));
        }

        if (Q.RowCount != input.RowCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722929));
        }

        if (FullR.ColumnCount != result.RowCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722905));
        }

        // Non-dense matrices are rejected rather than converted, since the kernel needs their
        // backing arrays.
        var denseInput = input as DenseMatrix;
        var denseResult = result as DenseMatrix;
        if (denseInput == null || denseResult == null)
        {
            throw new NotSupportedException(StringResolver.GetString(-1079729908));
        }

        ((IVectorKernel<Complex>)BlasProvider.GetProvider()).QRSolveFactored(Q.RowCount, FullR.ColumnCount, ((DenseVector)Tau).Values, ((DenseMatrix)Q).Values, ((DenseMatrix)FullR).Values, denseInput.Values, input.ColumnCount, denseResult.Values);
    }

    /// <summary>
    /// Vector form of the same solve, passing 1 as the right-hand-side count.
    /// </summary>
    public override void Solve(Vector<Complex> input, Vector<Complex> result)
    {
        if (!IsFullRank)
        {
            throw new InvalidOperationException(StringResolver.GetString(-1079729830));
        }

        if (Q.RowCount != input.Count)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }

        if (FullR.ColumnCount != result.Count)
        {
            throw Matrix<Complex>.DimensionsDontMatch<ArgumentException>(FullR, result, null);
        }

        var denseInput = input as DenseVector;
        var denseResult = result as DenseVector;
        if (denseInput == null || denseResult == null)
        {
            throw new NotSupportedException(StringResolver.GetString(-1079729978));
        }

        ((IVectorKernel<Complex>)BlasProvider.GetProvider()).QRSolveFactored(Q.RowCount, FullR.ColumnCount, ((DenseVector)Tau).Values, ((DenseMatrix)Q).Values, ((DenseMatrix)FullR).Values, denseInput.Values, 1, denseResult.Values);
    }
}
