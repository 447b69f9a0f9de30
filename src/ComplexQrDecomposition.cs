/*
 * Factors a complex matrix into Q and R with Householder reflections, and solves linear systems
 * from the stored factors. Decompose builds one reflector per column with ComputeReflector, which
 * zeroes the sub-column and writes the new diagonal entry. ApplyReflector then applies that
 * reflector to the remaining columns. Afterwards Decompose applies the saved reflectors in reverse
 * order to a matrix seeded with diagonal ones, which builds Q. Both Solve overloads multiply the
 * right-hand side by ComplexMath.ifv of mra() entries, back-substitute against mqx, and copy the
 * leading rows into the result.
 */
using System;
using System.Linq;
using System.Numerics;
using MathNet.Numerics.LinearAlgebra;

/// <summary>
/// 复杂的QR分解 Complex.
/// </summary>
internal sealed partial class ComplexQrDecomposition : MatrixDecomposition
{
    /// <summary>
    /// 使用 Householder 变换计算矩阵的QR分解...
    /// </summary>
    /// <param name="matrix">矩阵...</param>
    /// <param name="mode">选择完整或精简的分解方式...</param>
    /// <returns>矩阵的QR分解...</returns>
    /// <exception cref="ArgumentException">矩阵行数小于列数时报错（多元方程维度小于未知数个数...</exception>
    public static ComplexQrDecomposition Decompose(Matrix<Complex> matrix, DecompositionMode mode)
    {
        // Requires akcb() >= akbz(), where akcb() bounds the first index of akcf throughout, so
        // num below always equals akbz().
        if (matrix.akcb() < matrix.akbz())
        {
            throw Matrix<Complex>.akbq<ArgumentException>(matrix);
        }
        Matrix<Complex> q;
        Matrix<Complex> r;
        int num = Math.Min(matrix.akcb(), matrix.akbz());
        // v keeps every reflector because Q can only be built once all of them are known.
        Complex[][] v = new Complex[num][];
        if (mode == DecompositionMode.Full)
        {
            // Full mode reduces r column by column and seeds q as an akcb() by akcb() matrix with
            // ones on its diagonal.
            r = matrix.akcm();
            q = Matrix<Complex>.ajzl.zwk<Complex>(matrix, matrix.akcb(), matrix.akcb(), true);
            for (int j = 0; j < matrix.akcb(); j++)
            {
                q.akcf(j, j, 1f);
            }
            // Each reflector from column l is applied only to the columns right of l, since
            // ComputeReflector has already finished column l.
            for (int l = 0; l < num; l++)
            {
                v[l] = ComputeReflector(r, l, l);
                ApplyReflector(v[l], r, l, matrix.akcb(), l + 1, matrix.akbz(), ParallelOptions.wun());
            }
            // Reflectors go onto q in reverse order so the result is H0 H1 … applied to the seed,
            // the product in forward order. Each one touches only rows and columns from i on,
            // because the columns before i are still zero in those rows.
            for (int i = num - 1; i >= 0; i--)
            {
                ApplyReflector(v[i], q, i, matrix.akcb(), i, matrix.akcb(), ParallelOptions.wun());
            }
        }
        else
        {
            // Thin mode works in place: q holds the reduced matrix, and its leading akbz() by
            // akbz() block is taken as r before q is rewritten.
            q = matrix.akcm();
            for (int l = 0; l < num; l++)
            {
                v[l] = ComputeReflector(q, l, l);
                ApplyReflector(v[l], q, l, matrix.akcb(), l + 1, matrix.akbz(), ParallelOptions.wun());
            }
            r = q.__n29e46e328b93d4db1854e92c(0, matrix.akbz(), 0, matrix.akbz());
            // The diagonal ones seed the first akbz() columns, which the reverse pass below turns
            // into an akcb() by akbz() Q.
            q.akcg();
            for (int m = 0; m < matrix.akbz(); m++)
            {
                q.akcf(m, m, 1f);
            }
            for (int k = num - 1; k >= 0; k--)
            {
                ApplyReflector(v[k], q, k, matrix.akcb(), k, matrix.akbz(), ParallelOptions.wun());
            }
        }
        return new ComplexQrDecomposition(q, r, mode);
    }

    /// <summary>
    /// 由矩阵的第 column 列（从第 row 行开始）计算 Householder 向量...
    /// </summary>
    /// <param name="matrix">矩阵（将会发生改变...</param>
    /// <param name="row">矩阵行号...</param>
    /// <param name="column">矩阵列...</param>
    /// <returns>Householder 向量...</returns>
    private static Complex[] ComputeReflector(Matrix<Complex> matrix, int row, int column)
    {
        // Copies the sub-column from row downward and zeroes it in matrix; the new diagonal entry
        // is written back further down.
        int num = matrix.akcb() - row;
        Complex[] array = new Complex[num];
        for (int i = row; i < matrix.akcb(); i++)
        {
            array[i - row] = matrix.akcf(i, column);
            matrix.akcf(i, column, 0.0);
        }
        // Sum of squared magnitudes, passed through ComplexMath.ige to give the value used to
        // scale the reflector.
        Complex complex = array.Aggregate(Complex.Zero, (Complex sum, Complex value) => sum + value.Magnitude * value.Magnitude);
        complex = ComplexMath.ige(complex);
        // On the last row, or when that value is zero, the negated first entry goes on the
        // diagonal and the first entry becomes the fixed constant; the other entries stay as
        // copied.
        if (row == matrix.akcb() - 1 || complex.Magnitude == 0.0)
        {
            matrix.akcf(row, column, -array[0]);
            array[0] = 1.4142135623730951;
            return array;
        }
        // Gives complex its magnitude with the phase of the first entry. For example, first entry
        // 3i and magnitude 5 give 5i; a zero first entry leaves complex unchanged.
        if (array[0].Magnitude != 0.0)
        {
            complex = complex.Magnitude * (array[0] / array[0].Magnitude);
        }
        // The negated value becomes the diagonal entry that R keeps.
        matrix.akcf(row, column, -complex);
        for (int j = 0; j < num; j++)
        {
            array[j] /= complex;
        }
        // array[0] / complex is a non-negative real at this point, so after adding 1 the first
        // entry is at least 1 and the division 1.0 / array[0] is always defined.
        array[0] += 1.0;
        Complex scale = ComplexMath.ige(1.0 / array[0]);
        for (int k = 0; k < num; k++)
        {
            // Each entry is passed through ComplexMath.ifv and multiplied by ComplexMath.ige of 1
            // / array[0].
            array[k] = ComplexMath.ifv(array[k]) * scale;
        }
        return array;
    }

    /// <summary>
    /// 将由向量 v 构成的 Householder 变换作用于矩阵的子块...
    /// </summary>
    /// <param name="vector">向量 v...</param>
    /// <param name="matrix">矩阵（将会发生改变...</param>
    /// <param name="rowStart">子块的起始行...</param>
    /// <param name="rowEnd">子块的结束行...</param>
    /// <param name="colStart">子块的起始列...</param>
    /// <param name="colEnd">子块的结束列...</param>
    /// <param name="threads">可用的并行线程数...</param>
    private static void ApplyReflector(Complex[] vector, Matrix<Complex> matrix, int rowStart, int rowEnd, int colStart, int colEnd, int threads)
    {
        // rowEnd and colEnd are exclusive bounds; an inverted range does nothing.
        if (rowEnd < rowStart || colEnd < colStart)
        {
            return;
        }
        int width = colEnd - colStart;
        // Columns are updated independently, so wide blocks split by column and halve the thread
        // count. For example, threads 4 over columns 0 to 500 gives two 250-wide halves with 2
        // threads each, which split again into 125-wide blocks with 1 thread.
        if (threads > 1 && width > 200)
        {
            int colMid = colStart + width / 2;
            int halfThreads = threads / 2;
            TaskRunner.kot(new Action[2]
            {
                () => ApplyReflector(vector, matrix, rowStart, rowEnd, colStart, colMid, halfThreads),
                () => ApplyReflector(vector, matrix, rowStart, rowEnd, colMid, colEnd, halfThreads)
            });
            return;
        }
        // For each column: form the dot product of vector with the column's rows, then subtract
        // ComplexMath.ifv of each vector entry times that product. vector must hold at least
        // rowEnd - rowStart entries.
        for (int i = colStart; i < colEnd; i++)
        {
            Complex complex = Complex.Zero;
            for (int j = rowStart; j < rowEnd; j++)
            {
                complex += vector[j - rowStart] * matrix.akcf(j, i);
            }
            for (int k = rowStart; k < rowEnd; k++)
            {
                matrix.akcf(k, i, matrix.akcf(k, i) - ComplexMath.ifv(vector[k - rowStart]) * complex);
            }
        }
    }

    /// <summary>
    /// 求解线性方程组 A * X = B...
    /// </summary>
    /// <param name="input">右侧矩阵 B...</param>
    /// <param name="result">解矩阵 X...</param>
    /// <exception cref="ArgumentException">矩阵维度不一致时报错...</exception>
    public override void Solve(Matrix<Complex> input, Matrix<Complex> result)
    {
        // input and result must share a column count, input's row count must equal mqx.akcb(), and
        // result's row count must equal mqx.akbz().
        if (input.akbz() != result.akbz())
        {
            throw new ArgumentException(StringResolver.GetString(-1079722905));
        }
        if (mqx.akcb() != input.akcb())
        {
            throw new ArgumentException(StringResolver.GetString(-1079722929));
        }
        if (mqx.akbz() != result.akcb())
        {
            throw new ArgumentException(StringResolver.GetString(-1079722905));
        }
        // array buffers each column because matrix's column is overwritten while its old entries
        // are still being read.
        Matrix<Complex> matrix = input.akcm();
        Complex[] array = new Complex[mqx.akcb()];
        for (int i = 0; i < input.akbz(); i++)
        {
            for (int k = 0; k < mqx.akcb(); k++)
            {
                array[k] = matrix.akcf(k, i);
            }
            // Entry l becomes the sum over m of ComplexMath.ifv(mra() entry (m, l)) times the
            // saved column.
            for (int l = 0; l < mqx.akcb(); l++)
            {
                Complex complex = Complex.Zero;
                for (int m = 0; m < mqx.akcb(); m++)
                {
                    complex += ComplexMath.ifv(mra().akcf(m, l)) * array[m];
                }
                matrix.akcf(l, i, complex);
            }
        }
        // Back substitution from the last of mqx's akbz() rows upward: divide row n by mqx's
        // diagonal entry, then remove its share from every row above using column n of mqx. Only
        // the upper triangle of mqx is read.
        for (int n = mqx.akbz() - 1; n >= 0; n--)
        {
            for (int l2 = 0; l2 < input.akbz(); l2++)
            {
                matrix.akcf(n, l2, matrix.akcf(n, l2) / mqx.akcf(n, n));
            }
            for (int j = 0; j < n; j++)
            {
                for (int num2 = 0; num2 < input.akbz(); num2++)
                {
                    matrix.akcf(j, num2, matrix.akcf(j, num2) - matrix.akcf(n, num2) * mqx.akcf(j, n));
                }
            }
        }
        // Only the first akbz() rows of the work matrix are copied as the solution.
        for (int l3 = 0; l3 < mqx.akbz(); l3++)
        {
            for (int l4 = 0; l4 < matrix.akbz(); l4++)
            {
                result.akcf(l3, l4, matrix.akcf(l3, l4));
            }
        }
    }

    /// <summary>
    /// 求解线性方程组 A * x = b...
    /// </summary>
    /// <param name="input">右侧向量...</param>
    /// <param name="result">解向量...</param>
    /// <exception cref="ArgumentException">右侧向量的长度与分解矩阵的行数不一致时会报错...</exception>
    /// <exception cref="ArgumentException">解向量的长度与分解矩阵的列数不一致时会报错...</exception>
    public override void Solve(Vector<Complex> input, Vector<Complex> result)
    {
        if (mqx.akcb() != input.Count)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }
        if (mqx.akbz() != result.Count)
        {
            throw Matrix<Complex>.akbq<ArgumentException>(mqx, result);
        }
        // Same steps as the matrix overload for a single right-hand side; array keeps the original
        // values because vector is rewritten in place.
        Vector<Complex> vector = input.alob();
        Complex[] array = new Complex[mqx.akcb()];
        for (int i = 0; i < mqx.akcb(); i++)
        {
            array[i] = vector[i];
        }
        for (int j = 0; j < mqx.akcb(); j++)
        {
            Complex complex = Complex.Zero;
            for (int n = 0; n < mqx.akcb(); n++)
            {
                complex += ComplexMath.ifv(mra().akcf(n, j)) * array[n];
            }
            vector[j] = complex;
        }
        for (int k = mqx.akbz() - 1; k >= 0; k--)
        {
            vector[k] /= mqx.akcf(k, k);
            for (int l = 0; l < k; l++)
            {
                vector[l] -= vector[k] * mqx.akcf(l, k);
            }
        }
        for (int l2 = 0; l2 < mqx.akbz(); l2++)
        {
            result[l2] = vector[l2];
        }
    }
}
