using System;
using MathNet.Numerics.LinearAlgebra;

internal sealed partial class QrDecomposition : MatrixDeterminantBase
{
    /// <summary>
    /// Modified Gram-Schmidt: Q keeps the input's shape (m x n, m &gt;= n) and R is an
    /// upper-triangular n x n matrix.
    /// </summary>
    public static QrDecomposition Decompose(Matrix<double> matrix)
    {
        if (matrix.RowCount < matrix.ColumnCount)
        {
            throw Matrix<double>.DimensionsDontMatch<ArgumentException>(matrix);
        }

        Matrix<double> q = matrix.Clone();
        Matrix<double> r = Matrix<double>.Build.SameAs(matrix, matrix.ColumnCount, matrix.ColumnCount, true);

        for (int k = 0; k < q.ColumnCount; k++)
        {
            double norm = q.Column(k).L2Norm();
            // A zero column, for example one linearly dependent on earlier columns after
            // projection, would divide by zero, so it is rejected.
            if (norm == 0d)
            {
                throw new ArgumentException(StringResolver.GetString(-1079729337));
            }

            r.At(k, k, norm);

            for (int row = 0; row < q.RowCount; row++)
            {
                q.At(row, k, q.At(row, k) / norm);
            }

            // Every later column loses its component along the newly normalised column k right
            // away, which makes this modified rather than classical Gram-Schmidt.
            for (int col = k + 1; col < q.ColumnCount; col++)
            {
                double dot = q.Column(k).DotProduct(q.Column(col));
                r.At(k, col, dot);

                for (int row = 0; row < q.RowCount; row++)
                {
                    double value = q.At(row, col) - q.At(row, k) * dot;
                    q.At(row, col, value);
                }
            }
        }

        return new QrDecomposition(q, r);
    }

    public override void Solve(Matrix<double> input, Matrix<double> result)
    {
        if (input.ColumnCount != result.ColumnCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722905));
        }

        if (GetQ().RowCount != input.RowCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722929));
        }

        if (GetQ().ColumnCount != result.RowCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722905));
        }

        // work needs as many rows as input; only its first n rows are overwritten with Q^T b.
        Matrix<double> work = input.Clone();
        double[] column = new double[GetQ().RowCount];

        // multiply by the transposed Q, column by column
        for (int c = 0; c < input.ColumnCount; c++)
        {
            for (int row = 0; row < GetQ().RowCount; row++)
            {
                column[row] = work.At(row, c);
            }

            for (int i = 0; i < GetQ().ColumnCount; i++)
            {
                double sum = 0d;
                for (int j = 0; j < GetQ().RowCount; j++)
                {
                    sum += GetQ().At(j, i) * column[j];
                }

                work.At(i, c, sum);
            }
        }

        // back substitution with R
        for (int i = GetQ().ColumnCount - 1; i >= 0; i--)
        {
            for (int c = 0; c < input.ColumnCount; c++)
            {
                work.At(i, c, work.At(i, c) / FullR.At(i, i));
            }

            for (int j = 0; j < i; j++)
            {
                for (int c = 0; c < input.ColumnCount; c++)
                {
                    work.At(j, c, work.At(j, c) - work.At(i, c) * FullR.At(j, i));
                }
            }
        }

        // Only the first n rows are the least-squares solution; any rows below are left over from
        // the input.
        for (int i = 0; i < FullR.ColumnCount; i++)
        {
            for (int c = 0; c < input.ColumnCount; c++)
            {
                result.At(i, c, work.At(i, c));
            }
        }
    }

    public override void Solve(Vector<double> input, Vector<double> result)
    {
        if (GetQ().RowCount != input.Count)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }

        if (GetQ().ColumnCount != result.Count)
        {
            throw Matrix<double>.DimensionsDontMatch<ArgumentException>(GetQ(), result, null);
        }

        Vector<double> work = input.Clone();
        double[] column = new double[GetQ().RowCount];

        for (int row = 0; row < GetQ().RowCount; row++)
        {
            column[row] = work[row];
        }

        // multiply by the transposed Q
        for (int i = 0; i < GetQ().ColumnCount; i++)
        {
            double sum = 0d;
            for (int j = 0; j < GetQ().RowCount; j++)
            {
                sum += GetQ().At(j, i) * column[j];
            }

            work[i] = sum;
        }

        // back substitution with R
        for (int i = GetQ().ColumnCount - 1; i >= 0; i--)
        {
            // Diagonal entries are the nonzero column norms from Decompose, so this division
            // cannot be by zero.
            work[i] /= FullR.At(i, i);
            for (int j = 0; j < i; j++)
            {
                work[j] -= work[i] * FullR.At(j, i);
            }
        }

        for (int i = 0; i < FullR.ColumnCount; i++)
        {
            result[i] = work[i];
        }
    }
}
