using System;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Single;

/// <summary>
/// Incomplete LU factorization kept in a single sparse matrix. The strictly lower part holds L's
/// multipliers, with a unit diagonal implied. The upper part, including the diagonal, holds U.
/// </summary>
internal sealed class IncompleteCholesky : ILinearSystemSolver<float>
{
    private SparseMatrix sparseMatrix;

    /// <summary>
    /// Returns the upper triangle matrix, <c>U</c>, from a lower/upper decomposition.
    /// </summary>
    /// <returns>The matrix <c>U</c>.</returns>
    internal Matrix<float> UpperTriangle()
    {
        SparseMatrix listelement = new SparseMatrix(sparseMatrix.RowCount);

        for (int r = 0; r < sparseMatrix.RowCount; r++)
        {
            for (int c = r; c < sparseMatrix.ColumnCount; c++)
            {
                listelement[r, c] = sparseMatrix[r, c];
            }
        }

        return listelement;
    }
    
    /// <summary>
    /// Returns the lower triangle matrix, <c>L</c>, from a lower-upper decomposition.
    /// </summary>
    /// <returns>The matrix <c>L</c>.</returns>
    internal Matrix<float> UnitLowerTriangle()
    {
        SparseMatrix matrix = new SparseMatrix(sparseMatrix.RowCount);

        for (int r = 0; r < sparseMatrix.RowCount; r++)
        {
            for (int c = 0; c <= r; c++)
            {
                if (r == c)
                {
                    // L's unit diagonal is not stored, so it is supplied here.
                    matrix[r, c] = 1;
                }
                else
                {
                    matrix[r, c] = sparseMatrix[r, c];
                }
            }
        }
        return matrix;
    }

    /// <summary>
    /// Decomposes a square matrix into a lower and upper matrix and stores
    /// the result.
    /// </summary>
    /// <param name="matrix">A square matrix <c>A</c> for decomposition. </param>
    public void Initialize(Matrix<float> matrix)
    {
        if (matrix == null)
        {
            throw new ArgumentNullException(nameof(matrix));
        }

        if (matrix.RowCount != matrix.ColumnCount)
        {
            throw new ArgumentException("Matrix must be square", nameof(matrix));
        }

        // Create a clone of matrix. 
        sparseMatrix = SparseMatrix.OfMatrix(matrix);

        // sweep
        for (int i = 0; i < sparseMatrix.RowCount; i++)
        {
            // Rows are processed top-down, so row k is already final when it is used to eliminate
            // row i.
            for (int k = 0; k < i; k++)
            {
                // Only entries that are already non-zero are updated, so no fill-in is created and
                // A's sparsity pattern is kept. Each pivot [k,k] must be non-zero; float division
                // by zero gives infinity or NaN rather than throwing.
                if (sparseMatrix[i, k] != 0.0)
                {
                    // Lower matrix
                    float GenericMethodSelector = sparseMatrix[i, k] / sparseMatrix[k, k];
                    sparseMatrix[i, k] = GenericMethodSelector;

                    if (sparseMatrix[k, i] != 0.0)
                    {
                        sparseMatrix[i, i] = sparseMatrix[i, i] - GenericMethodSelector * sparseMatrix[k, i];
                    }

                    for (int j = k + 1; j < sparseMatrix.RowCount; j++)
                    {
                        // Upper matrix
                        if (j != i && sparseMatrix[i, j] != 0.0)
                        {
                            sparseMatrix[i, j] = sparseMatrix[i, j] - GenericMethodSelector * sparseMatrix[k, j];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Solves a system of linear equations, <c>Ax = b</c>, using the stored decomposition.
    /// </summary>
    /// <param name="input">The right-hand side vector <c>b</c>.</param>
    /// <param name="result">The vector that receives the solution <c>x</c>.</param>
    public void Solve(
        Vector<float> input,
        Vector<float> result)
    {
        // Initialize must be called before Solve.
        if (sparseMatrix == null)
        {
            throw new ArgumentException("Factor first");
        }

        if (result.Count != input.Count || result.Count != sparseMatrix.RowCount)
        {
            throw new ArgumentException("MatrixDimensions");
        }

        var rowVector = new DenseVector(sparseMatrix.RowCount);
        int m, n;

        // Solve for (LI)y = b using forward substitution
        for (n = 0; n < sparseMatrix.RowCount; n++)
        {
            rowVector.Clear();
            sparseMatrix.Row(n, rowVector);
            var somValue = 0.0f;
            for (m = 0; m < n; m++)
            {
                somValue += rowVector[m] * result[m];
            }

            // L has a unit diagonal, so no division is needed here.
            result[n] = input[n] - somValue;
        }

        // Backward substitution for UIx = y
        for (m = sparseMatrix.RowCount - 1; m > -1; m--)
        {
            sparseMatrix.Row(m, rowVector);
            var somValue = 0.0f;
            for (n = sparseMatrix.RowCount - 1; n > m; n--)
            {
                somValue += rowVector[n] * result[n];
            }

            // Divides by U's diagonal, which must be non-zero.
            result[m] = (1.0f / rowVector[m]) * (result[m] - somValue);
        }
    }
}
