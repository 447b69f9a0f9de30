/*
 * Holds packed LU factors and their pivot indices. Lower, upper and permutation views are built
 * lazily on first request and cached. Subclasses supply the determinant, inverse and in-place
 * solves. The base Solve overloads allocate a matching result and delegate to them.
 */
using System;
using MathNet.Numerics.LinearAlgebra;

internal abstract class LuDecompositionBase<T> : IMatrixOperations<T> where T : struct, IEquatable<T>, IFormattable
{
    private static readonly T One = NumericOps<T>.Instance().One();

    private readonly Lazy<Matrix<T>> lower;
    private readonly Lazy<Matrix<T>> upper;
    private readonly Lazy<MathNet.Numerics.Permutation> permutation;
    protected readonly Matrix<T> luFactors;
    protected readonly int[] pivots;

    protected LuDecompositionBase(Matrix<T> factors, int[] pivots)
    {
        luFactors = factors;
        this.pivots = pivots;
        lower = new Lazy<Matrix<T>>(ComputeLower);
        // Upper includes the diagonal of the packed factors.
        upper = new Lazy<Matrix<T>>(luFactors.UpperTriangle);
        permutation = new Lazy<MathNet.Numerics.Permutation>(ComputePermutation);
    }

    public abstract T Determinant();

    public abstract void SolveInPlace(Matrix<T> input, Matrix<T> result);

    public abstract void SolveInPlace(Vector<T> input, Vector<T> result);

    public abstract Matrix<T> Inverse();

    /// <summary>
    /// The packed storage holds U's diagonal, so L's unit diagonal is written in here. Example:
    /// packed [[2,3],[0.5,4]] gives L = [[1,0],[0.5,1]].
    /// </summary>
    private Matrix<T> ComputeLower()
    {
        Matrix<T> result = luFactors.StrictlyLowerTriangle();
        for (int i = 0; i < result.RowCount; i++)
        {
            result.At(i, i, One);
        }
        return result;
    }

    public Matrix<T> Lower()
    {
        return lower.Value;
    }

    public Matrix<T> Upper()
    {
        return upper.Value;
    }

    public MathNet.Numerics.Permutation Permutation()
    {
        return permutation.Value;
    }

    public virtual Matrix<T> Solve(Matrix<T> input)
    {
        // The result has input's shape and storage kind, then SolveInPlace fills it.
        Matrix<T> result = Matrix<T>.Build.SameAs(input, input.RowCount, input.ColumnCount, true);
        SolveInPlace(input, result);
        return result;
    }

    public virtual Vector<T> Solve(Vector<T> input)
    {
        Vector<T> result = Vector<T>.Build.SameAs(input, input.Count);
        SolveInPlace(input, result);
        return result;
    }

    private MathNet.Numerics.Permutation ComputePermutation()
    {
        // pivots records, for each row, the row it was swapped with, and the permutation is
        // rebuilt from those swaps.
        return MathNet.Numerics.Permutation.FromInversions(pivots);
    }
}
