/*
 * Factorizes a square complex sparse CSR matrix in place and then solves with the factors.
 * Initialize copies the matrix into a combined layout and eliminates row by row, keeping only
 * entries already in the sparsity pattern. It must succeed before Solve, which runs forward and
 * backward substitution over the stored factors.
 */
using System;

using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Storage;

/// Direct solver for sparse complex matrices using an in-place LU factorization
internal sealed class SparseLuSolver : ILinearSystemSolver<Complex32>
{
    /// holds the factorized matrix in modified sparse row format
    private Complex32[] colVals;
    /// <summary>
    /// The first n+1 entries are row starts into colVals, offset by n+1. Each later slot holds the
    /// column index of the off-diagonal value in the same colVals slot.
    /// </summary>
    private int[] rowPointers;
    /// <summary>
    /// For each row, the slot just past its lower-triangular entries, which is where the upper
    /// entries begin.
    /// </summary>
    private int[] diagPointers;

    /// <summary>
    /// When true, Init subtracts the dropped fill-in from each diagonal.
    /// </summary>
    private bool symmetric;
    private bool isInitialized;

    public SparseLuSolver(bool symmetric = true)
    {
        SetPivoting(symmetric);
    }

    public bool GetPivoting()
    {
        return symmetric;
    }

    public void SetPivoting(bool value)
    {
        symmetric = value;
    }

    /// Tells whether the solver is initialized
    public bool IsFactored()
    {
        return isInitialized;
    }
    private void SetAsInitialized(bool value)
    {
        isInitialized = value;
    }

    public void Initialize(Matrix<Complex32> matrix)
    {

        var m = matrix.Storage as SparseCompressedRowMatrixStorage<Complex32>;
        if (m == null)
            throw new ArgumentException("Matrix must have sparse CSR storage.", StringResolver.GetString(-1079727522));

        int n = m.RowCount;
        if (n != m.ColumnCount)
            throw new ArgumentException("Matrix must be symmetric.", "matrix");

        Complex32[] values = m.Values;
        int[] columnIndices = m.ColumnIndices;
        int[] sourceRowPointers = m.RowPointers;
        // There are n diagonal slots, one unused slot at n, and one slot per off-diagonal value.
        // For example, a 3x3 tridiagonal matrix with 7 nonzeros uses slots 0-2, 4-7, and 8 in
        // total.
        colVals = new Complex32[sourceRowPointers[n] + 1];
        rowPointers = new int[sourceRowPointers[n] + 1];
        diagPointers = new int[n];

        // Init returns -1 on success, or the first row whose diagonal became zero.
        int k = Init(n, values, columnIndices, sourceRowPointers, colVals, rowPointers, diagPointers, GetPivoting());
        if (k > -1)
            throw new DivergenceException("Could not decompose matrix. Diagonal element at position " + k.ToString() + " is zero.");

        SetAsInitialized(true);
    }

    public void Solve(Vector<Complex32> input, Vector<Complex32> result)
    {
        if (colVals == null)
            throw new ArgumentException("Cannot solve. Solver is not initialized.");

        // Both vectors must have length n, which diagPointers.Length records.
        if (result.Count != input.Count || result.Count != diagPointers.Length)
                throw new ArgumentException("Cannot solve. Result and input lengths do not match matrix.");

        int i, jj, j = diagPointers.Length;

        //Solve Ly = b (Forward substitution)
        for (i = 0; i < j; i++)
        {
            result[i] = input[i];
            // The L factor has an implicit unit diagonal, so forward substitution only subtracts
            // the lower entries and never divides.
            for (jj = rowPointers[i]; jj < diagPointers[i]; jj++)
                result[i] = result[i] - (colVals[jj] * result[rowPointers[jj]]);
        }

        //Solve Ux = y (Backwards substitution with upper triangular matrix)
        for (i = j - 1; i >= 0; i--)
        {
            for (jj = diagPointers[i]; jj < rowPointers[i + 1]; jj++)
                result[i] = result[i] - (colVals[jj] * result[rowPointers[jj]]);

            // colVals[i] already holds the inverse of U's diagonal, so multiplying here performs
            // the division.
            result[i] = colVals[i] * result[i];
        }
    }

    // diagonal values are stored in the first n entries, off-diagonal ones after n + 1
    private int Init(int n, Complex32[] values, int[] colInd, int[] rowPtr, Complex32[] outValues, int[] outRowPtr, int[] outDiagPtr, bool symmetric)
    {
        int j, ii, jj;
        // Maps a column to the colVals slot of row j's entry in that column, or -1 when row j has
        // no such entry.
        int[] position = new int[n];
        int next = n + 1;
        outRowPtr[0] = next;

        for (j = 0; j < n; j++)
        {
            position[j] = -1;
        }

        for (j = 0; j < n; j++)
        {
            int rowStart = next;

            // copy row j
            for (ii = rowPtr[j]; ii < rowPtr[j + 1]; ii++)
            {
                int col = colInd[ii];
                if (col == j)
                {
                    outValues[j] = values[ii];
                    position[col] = j;
                    // Assumes ascending column order in each row, so entries stored before this
                    // slot are left of the diagonal. A row with no diagonal leaves outValues[j] at
                    // zero and fails below.
                    outDiagPtr[j] = next;
                }
                else
                {
                    outValues[next] = values[ii];
                    outRowPtr[next] = colInd[ii];
                    position[col] = next;
                    next++;
                }
            }
            outRowPtr[j + 1] = next;

            // eliminate the lower part of row j
            Complex32 dropped = Complex32.Zero;
            // Eliminates each lower entry using the rows above it, which are already finished, in
            // ascending column order.
            for (ii = rowStart; ii < outDiagPtr[j]; ii++)
            {
                int pivotRow = outRowPtr[ii];
                // The pivot row's diagonal is stored inverted, so this multiplication gives the L
                // multiplier.
                Complex32 factor = outValues[ii] * outValues[pivotRow];
                outValues[ii] = factor;
                for (jj = outDiagPtr[pivotRow]; jj < outRowPtr[pivotRow + 1]; jj++)
                {
                    // Updates from the pivot row's upper part land only on columns that row j
                    // already stores. Fill-in outside the pattern is summed into dropped instead
                    // of being stored.
                    int target = position[outRowPtr[jj]];
                    if (target != -1)
                        outValues[target] = outValues[target] - (factor * outValues[jj]);
                    else
                        dropped += factor * outValues[jj];
                }
            }

            if (symmetric)
                outValues[j] = outValues[j] - dropped;
            if (outValues[j] == Complex32.Zero)
                //Zero diagonal element
                return j;
            //store the inverse of the diagonal element
            outValues[j] = 1f / outValues[j];

            // clean-up for next row
            position[j] = -1;
            // Resets only the columns row j touched, so the next row starts from all -1 without an
            // O(n) pass.
            for (jj = rowStart; jj < next; jj++)
                position[outRowPtr[jj]] = -1;
        }

        return -1; // success
    }
}
