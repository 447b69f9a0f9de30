/// <summary>
/// Incomplete LU factorization for square complex CSR matrices. Fill-in outside the original
/// sparsity pattern is dropped, so the result equals the exact inverse only when no fill occurs.
/// </summary>
internal sealed class SparseComplexLuSolver : ILinearSystemSolver<System.Numerics.Complex>
{
    #region Public instance constructors

    public SparseComplexLuSolver(
        System.Boolean useParallel = true)
    {
        UseParallel = useParallel;
    }

    #endregion
    #region Private methods

    /// <summary>
    /// Returns the row whose pivot became zero, or -1 on success. The layout is MSR:
    /// factors[0..size-1] hold inverted diagonals, and indices[0..size] are row starts for
    /// off-diagonal entries stored from slot size+1.
    /// </summary>
    private System.Int32 Factor(
        System.Int32 size,
        System.Numerics.Complex[] values,
        System.Int32[] columnIndices,
        System.Int32[] rowPointers,
        System.Numerics.Complex[] factors,
        System.Int32[] indices,
        System.Int32[] diagonalPositions,
        System.Boolean compensateDiagonal)
    {
        // positions maps a column to its slot in the current row, with -1 meaning absent; it must
        // be reset after each row.
        System.Int32[] positions = new System.Int32[size];
        for (System.Int32 row = 0; row < size; row++)
        {
            positions[row] = -1;
        }
        // Slot size is left unused, so off-diagonal storage begins at size+1. For example, with
        // size 3 the first entry goes in slot 4.
        System.Int32 nextSlot = size + 1;
        indices[0] = nextSlot;
        for (System.Int32 row = 0; row < size; row++)
        {
            System.Int32 column;
            System.Numerics.Complex droppedSum;
            System.Int32 pivotRow;
            System.Numerics.Complex multiplier;
            System.Int32 position;
            System.Int32 rowStart = nextSlot;
            // This assumes column indices ascend within each row, so that entries before
            // diagonalPositions[row] form the L part. A row with no stored diagonal leaves
            // diagonalPositions[row] unset.
            for (System.Int32 k = rowPointers[row]; k < rowPointers[row + 1]; k++)
            {
                column = columnIndices[k];
                if (column == row)
                {
                    factors[row] = values[k];
                    positions[column] = row;
                    diagonalPositions[row] = nextSlot;
                }
                else
                {
                    factors[nextSlot] = values[k];
                    indices[nextSlot] = columnIndices[k];
                    positions[column] = nextSlot;
                    nextSlot++;
                }
            }
            indices[row + 1] = nextSlot;
            droppedSum = System.Numerics.Complex.Zero;
            for (System.Int32 k = rowStart; k < diagonalPositions[row]; k++)
            {
                pivotRow = indices[k];
                // factors[pivotRow] already holds 1/pivot, so this computes the L multiplier a_rk
                // / u_kk.
                multiplier = factors[k] * factors[pivotRow];
                factors[k] = multiplier;
                for (System.Int32 j = diagonalPositions[pivotRow]; j < indices[pivotRow + 1]; j++)
                {
                    position = positions[indices[j]];
                    if (position != -1)
                    {
                        factors[position] = factors[position] - multiplier * factors[j];
                    }
                    else
                    {
                        // Updates that fall outside the pattern are summed here rather than
                        // stored.
                        droppedSum += multiplier * factors[j];
                    }
                }
            }
            // When set, subtracting the dropped fill from the diagonal keeps row sums, which gives
            // a modified ILU. UseParallel is what is passed in here.
            if (compensateDiagonal)
            {
                factors[row] = factors[row] - droppedSum;
            }
            if (factors[row] == System.Numerics.Complex.Zero)
            {
                return row;
            }
            else
            {
                // The reciprocal is stored so later rows and Solve multiply instead of divide.
                factors[row] = (System.Numerics.Complex)1d / factors[row];
                positions[row] = -1;
                for (System.Int32 j = rowStart; j < nextSlot; j++)
                {
                    positions[indices[j]] = -1;
                }
            }
        }
        return -1;
    }

    #endregion
    #region Interface implementations

    /// <summary>
    /// Only SparseCompressedRowMatrixStorage is accepted; dense or other storage throws rather than
    /// being converted.
    /// </summary>
    public void Factorize(
        MathNet.Numerics.LinearAlgebra.Matrix<System.Numerics.Complex> matrix)
    {
        MathNet.Numerics.LinearAlgebra.Storage.SparseCompressedRowMatrixStorage<System.Numerics.Complex> storage = matrix.Storage as MathNet.Numerics.LinearAlgebra.Storage.SparseCompressedRowMatrixStorage<System.Numerics.Complex>;
        if (storage == null)
        {
            throw new System.ArgumentException(StringResolver.GetString(-1079728355), StringResolver.GetString(-1079728433));
        }
        else
        {
            System.Int32 size = storage.RowCount;
            if (size != storage.ColumnCount)
            {
                throw new System.ArgumentException(StringResolver.GetString(-1079722496), StringResolver.GetString(-1079728444));
            }
            else
            {
                System.Numerics.Complex[] values = storage.Values;
                System.Int32[] columnIndices = storage.ColumnIndices;
                System.Int32[] rowPointers = storage.RowPointers;
                // Sized to the nonzero count plus one, which fits exactly: the diagonals move into
                // slots 0..size-1, and slot size is the gap before off-diagonals. This requires
                // every row to store its diagonal.
                factors = new System.Numerics.Complex[rowPointers[size] + 1];
                indices = new System.Int32[rowPointers[size] + 1];
                diagonalPositions = new System.Int32[size];
                // On a singular pivot the buffers stay assigned while IsFactorized keeps its
                // previous value.
                System.Int32 failedRow = Factor(size, values, columnIndices, rowPointers, factors, indices, diagonalPositions, UseParallel);
                if (failedRow > -1)
                {
                    throw new SingularMatrixException(StringResolver.GetString(-1079728423) + failedRow.ToString() + StringResolver.GetString(-1079728396));
                }
                else
                {
                    IsFactorized = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Forward substitution with unit L, then backward substitution with U, scaled by the stored
    /// inverse diagonals. result may be the same vector as input, since each input element is read
    /// before it is overwritten.
    /// </summary>
    public void Solve(
        MathNet.Numerics.LinearAlgebra.Vector<System.Numerics.Complex> input,
        MathNet.Numerics.LinearAlgebra.Vector<System.Numerics.Complex> result)
    {
        if (factors == null)
        {
            throw new System.ArgumentException(StringResolver.GetString(-1079728179));
        }
        else
        {
            if (result.Count != input.Count || result.Count != diagonalPositions.Length)
            {
                throw new System.ArgumentException(StringResolver.GetString(-1079752253));
            }
            else
            {
                System.Int32 row;
                System.Int32 i;
                System.Int32 k;
                System.Int32 j;
                System.Int32 size = diagonalPositions.Length;
                for (i = 0; i < size; i++)
                {
                    result[i] = input[i];
                    for (k = indices[i]; k < diagonalPositions[i]; k++)
                    {
                        result[i] = result[i] - factors[k] * result[indices[k]];
                    }
                }
                for (row = size - 1; row >= 0; row--)
                {
                    for (j = diagonalPositions[row]; j < indices[row + 1]; j++)
                    {
                        result[row] = result[row] - factors[j] * result[indices[j]];
                    }
                    result[row] = factors[row] * result[row];
                }
                return;
            }
        }
    }

    #endregion
    #region Public instance properties

    public System.Boolean UseParallel
    {
        get
        {
            return useParallel;
        }
        set
        {
            useParallel = value;
        }
    }

    public System.Boolean IsFactorized
    {
        get
        {
            return isFactorized;
        }
        private set
        {
            isFactorized = value;
        }
    }

    #endregion
    #region Private instance nonconstant fields

    private System.Boolean useParallel;
    private System.Boolean isFactorized;

    #endregion
    #region Private instance variables

    private System.Numerics.Complex[] factors;

    private System.Int32[] indices;

    private System.Int32[] diagonalPositions;
    #endregion
}
