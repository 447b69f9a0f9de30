/*
 * Acts as a linear-system solver that only checks shapes before copying one vector into the other.
 * Initialize accepts square matrices only and records their size, and both vectors passed to Solve
 * must match that size. Until Initialize runs, only empty vectors pass.
 */
using MathNet.Numerics.LinearAlgebra;

using System;

internal sealed class DimensionGuard<T0> : ILinearSystemSolver<T0> where T0 : struct, IEquatable<T0>, IFormattable
{
    int dimension;

    public void Initialize(Matrix<T0> matrix)
    {
        if (matrix.RowCount != matrix.ColumnCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722496), StringResolver.GetString(-1079731467));
        }
        else
        {
            dimension = matrix.RowCount;
        }
    }

    public void Solve(Vector<T0> target, Vector<T0> source)
    {
        if (source.Count != target.Count)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }
        else if (source.Count != dimension)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }

        target.CopyTo(source);
    }
}
