/*
 * Factors a square complex matrix in place into a unit lower and an upper triangle held in one
 * sparse matrix, then solves systems by forward and back substitution. Initialize must run before
 * Solve or either triangle getter, since all of them read the stored decomposition. The two
 * getters split that shared matrix into separate L and U matrices. Example: [[2,1],[4,3]] becomes
 * L = [[1,0],[2,1]] and U = [[2,1],[0,1]]. With rhs [3,7], forward substitution gives [3,1] and
 * back substitution gives [1,1].
 */
using System;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Complex32;
using Complex32 = MathNet.Numerics.Complex32;

internal sealed class ComplexLuSolver : ILinearSystemSolver<Complex32>
{
    /// <summary>
    /// Entries strictly below the diagonal hold the L multipliers. The diagonal and the entries
    /// above it hold U. The unit diagonal of L is not stored.
    /// </summary>
    private SparseMatrix decomposition;

    internal Matrix<Complex32> GetUpperTriangle()
    {
        SparseMatrix result = new SparseMatrix(decomposition.RowCount);
        for (int i = 0; i < decomposition.RowCount; i++)
        {
            for (int j = i; j < decomposition.ColumnCount; j++)
            {
                result[i, j] = decomposition[i, j];
            }
        }
        return result;
    }

    internal Matrix<Complex32> GetUnitLowerTriangle()
    {
        SparseMatrix result = new SparseMatrix(decomposition.RowCount);
        for (int i = 0; i < decomposition.RowCount; i++)
        {
            for (int j = 0; j <= i; j++)
            {
                if (i == j)
                {
                    result[i, j] = Complex32.One;
                }
                else
                {
                    result[i, j] = decomposition[i, j];
                }
            }
        }
        return result;
    }

    public void Initialize(Matrix<Complex32> matrix)
    {
        if (matrix == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1079727401));
        }
        if (matrix.RowCount != matrix.ColumnCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722496), StringResolver.GetString(-1079727380));
        }

        // The factorization works on a copy, so the caller's matrix is not changed.
        decomposition = SparseMatrix.OfMatrix(matrix);
        for (int i = 0; i < decomposition.RowCount; i++)
        {
            for (int k = 0; k < i; k++)
            {
                // Updates apply only where an entry is already nonzero, so the input's sparsity
                // pattern is kept and no fill-in is created. There is no pivoting, so
                // decomposition[k, k] must be nonzero when it is reached.
                if (decomposition[i, k] != Complex32.Zero)
                {
                    Complex32 factor = decomposition[i, k] / decomposition[k, k];
                    // The multiplier replaces the eliminated entry, which is where L is read back
                    // from.
                    decomposition[i, k] = factor;
                    if (decomposition[k, i] != Complex32.Zero)
                    {
                        decomposition[i, i] = decomposition[i, i] - factor * decomposition[k, i];
                    }
                    for (int j = k + 1; j < decomposition.RowCount; j++)
                    {
                        // The diagonal is skipped here because it is updated separately above.
                        if (j != i && decomposition[i, j] != Complex32.Zero)
                        {
                            decomposition[i, j] = decomposition[i, j] - factor * decomposition[k, j];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The result is written into lhs. rhs and lhs must both have as many elements as the matrix
    /// has rows.
    /// </summary>
    public void Solve(Vector<Complex32> rhs, Vector<Complex32> lhs)
    {
        if (decomposition == null)
        {
            throw new ArgumentException(StringResolver.GetString(-1079728179));
        }
        if (lhs.Count != rhs.Count || lhs.Count != decomposition.RowCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }

        DenseVector rowValues = new DenseVector(decomposition.RowCount);
        // Forward pass with the unit lower triangle: lhs[i] = rhs[i] - sum of L[i, j] * lhs[j] for
        // j < i. No division is needed because L's diagonal is one.
        for (int i = 0; i < decomposition.RowCount; i++)
        {
            rowValues.Clear();
            decomposition.Row(i, rowValues);
            Complex32 sum = Complex32.Zero;
            for (int j = 0; j < i; j++)
            {
                sum += rowValues[j] * lhs[j];
            }
            lhs[i] = rhs[i] - sum;
        }

        // Back pass from the last row upward. lhs[j] for j > i already holds final values, and
        // lhs[i] still holds the forward result.
        for (int i = decomposition.RowCount - 1; i > -1; i--)
        {
            decomposition.Row(i, rowValues);
            Complex32 sum = Complex32.Zero;
            for (int j = decomposition.RowCount - 1; j > i; j--)
            {
                sum += rowValues[j] * lhs[j];
            }
            // Dividing by U's diagonal entry, so a zero pivot cannot give a finite result.
            lhs[i] = 1f / rowValues[i] * (lhs[i] - sum);
        }
    }
}
