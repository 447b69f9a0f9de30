/*
 * Factors a square Complex32 matrix A into a lower-triangular L with A = L·L^H and solves systems
 * with it. Create clones the input and factors the copy column by column: FactorInPlace takes a
 * square root on the diagonal and scales the entries below it. UpdateColumns then subtracts that
 * column's outer product from the trailing lower triangle. Both Solve overloads read the resulting
 * Factor, running forward substitution with L and then back substitution with its conjugate
 * transpose.
 */
using System;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;

/// <summary>
/// Computes and caches the Cholesky factorization of a Hermitian positive definite matrix.
/// </summary>
internal sealed partial class CholeskyFactorization : MatrixBase
{
    /// <summary>
    /// Overwrites the matrix with its lower factor. For [[4,2],[2,5]]: column 0 gives diagonal 2
    /// and below-entry 2/2 = 1, the trailing entry becomes 5 − 1·1 = 4, and column 1 gives diagonal
    /// 2, so L = [[2,0],[1,2]].
    /// </summary>
    private static void FactorInPlace(Matrix<Complex32> factor)
    {
        if (factor.RowCount != factor.ColumnCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722496));
        }

        // Holds the current column of L; UpdateColumns only reads indices above j, so entries left
        // from earlier passes do no harm.
        var columnValues = new Complex32[factor.RowCount];
        for (var j = 0; j < factor.RowCount; j++)
        {
            var diagonal = factor.At(j, j);
            // Only the real part is tested: zero or negative after earlier updates means the
            // matrix is not positive definite, and factoring stops with an exception.
            if (diagonal.Real > 0.0)
            {
                diagonal = diagonal.SquareRoot();
                factor.At(j, j, diagonal);
                columnValues[j] = diagonal;
                for (var i = j + 1; i < factor.RowCount; i++)
                {
                    factor.At(i, j, factor.At(i, j) / diagonal);
                    columnValues[i] = factor.At(i, j);
                }

                // Must run before the next pass, which reads the updated entries as its diagonal
                // and sub-diagonal.
                UpdateColumns(factor, factor.RowCount, j + 1, factor.RowCount, columnValues, ParallelOptions.GetMaxDegreeOfParallelism());
            }
            else
            {
                throw new ArgumentException(StringResolver.GetString(-1079730047));
            }

            // Clears row j right of the diagonal so Factor holds only L; the solvers read only the
            // lower triangle.
            for (var k = j + 1; k < factor.RowCount; k++)
            {
                factor.At(j, k, Complex32.Zero);
            }
        }
    }

    public static CholeskyFactorization Create(Matrix<Complex32> matrix)
    {
        // Factoring a clone leaves the caller's matrix unchanged.
        var factor = matrix.Clone();
        FactorInPlace(factor);
        return new CholeskyFactorization(factor);
    }

    public override void CopyFactorTo(Matrix<Complex32> matrix)
    {
        if (matrix.RowCount != Factor.RowCount || matrix.ColumnCount != Factor.ColumnCount)
        {
            throw Matrix<Complex32>.DimensionsDontMatch<ArgumentException>(matrix, Factor, null);
        }

        // Overwrites the cached Factor with the given matrix and refactors it in place, reusing
        // its storage.
        matrix.CopyTo(Factor);
        FactorInPlace(Factor);
    }

    /// <summary>
    /// With more than one core allowed and over 200 columns, the range is split after its first
    /// third and both parts recurse in parallel with half the cores each; smaller ranges use the
    /// serial loop, which updates only entries on or below the diagonal.
    /// </summary>
    private static void UpdateColumns(Matrix<Complex32> matrix, int rowCount, int startIndex, int endIndex, Complex32[] columnValues, int availableCores)
    {
        var columnCount = endIndex - startIndex;
        if (availableCores > 1 && columnCount > 200)
        {
            var splitIndex = startIndex + columnCount/3;
            var blockSize = availableCores/2;
            TaskRunner.RunAll(new Action[]
            {
                () => UpdateColumns(matrix, rowCount, startIndex, splitIndex, columnValues, blockSize),
                () => UpdateColumns(matrix, rowCount, splitIndex, endIndex, columnValues, blockSize)
            });
            return;
        }

        for (var i = startIndex; i < endIndex; i++)
        {
            var value = columnValues[i];
            for (var k = i; k < rowCount; k++)
            {
                matrix.At(k, i, matrix.At(k, i) - columnValues[k] * value.Conjugate());
            }
        }
    }

    public override void Solve(Matrix<Complex32> input, Matrix<Complex32> result)
    {
        if (result.RowCount != input.RowCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722929));
        }

        if (result.ColumnCount != input.ColumnCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722905));
        }

        if (input.RowCount != Factor.RowCount)
        {
            throw Matrix<Complex32>.DimensionsDontMatch<ArgumentException>(input, Factor, null);
        }

        input.CopyTo(result);
        var order = Factor.RowCount;
        for (var column = 0; column < result.ColumnCount; column++)
        {
            // Forward pass solves L·y = b; with L = [[2,0],[1,2]] and b = [2,3] it gives y =
            // [1,1].
            for (var i = 0; i < order; i++)
            {
                var sum = result.At(i, column);
                for (var k = i - 1; k >= 0; k--)
                {
                    sum -= Factor.At(i, k) * result.At(k, column);
                }

                result.At(i, column, sum / Factor.At(i, i));
            }

            // Backward pass solves L^H·x = y with conjugated entries of column i, giving x =
            // [0.25,0.5] for the example, which satisfies A·x = b.
            for (var i = order - 1; i >= 0; i--)
            {
                var sum = result.At(i, column);
                for (var k = i + 1; k < order; k++)
                {
                    sum -= Factor.At(k, i).Conjugate() * result.At(k, column);
                }

                result.At(i, column, sum / Factor.At(i, i));
            }
        }
    }

    public override void Solve(Vector<Complex32> input, Vector<Complex32> result)
    {
        if (input.Count != result.Count)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }

        if (input.Count != Factor.RowCount)
        {
            throw Matrix<Complex32>.DimensionsDontMatch<ArgumentException>(input, Factor, null);
        }

        input.CopyTo(result);
        var order = Factor.RowCount;
        for (var i = 0; i < order; i++)
        {
            var sum = result[i];
            for (var k = i - 1; k >= 0; k--)
            {
                sum -= Factor.At(i, k) * result[k];
            }

            result[i] = sum / Factor.At(i, i);
        }

        for (var i = order - 1; i >= 0; i--)
        {
            var sum = result[i];
            for (var k = i + 1; k < order; k++)
            {
                sum -= Factor.At(k, i).Conjugate() * result[k];
            }

            result[i] = sum / Factor.At(i, i);
        }
    }
}
