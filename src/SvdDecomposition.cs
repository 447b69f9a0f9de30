/*
 * Computes a single-precision singular value decomposition and uses it to solve linear systems.
 * Factorize reduces a clone of the input to bidiagonal form with Householder reflectors, then runs
 * implicitly shifted QR sweeps until each singular value deflates. It optionally accumulates the
 * left vectors into U and the right vectors into V, which it stores transposed. Singular values
 * come out nonnegative and in descending order. The private helpers work in place on column ranges
 * or vector tails. Both Solve overloads need the vectors and full rank, and form x =
 * V·diag(1/S)·Uᵀ·b.
 */
using System;
using MathNet.Numerics.LinearAlgebra;

internal sealed partial class SvdDecomposition : MatrixSolver
{
    public static SvdDecomposition Factorize(Matrix<float> matrix, bool computeVectors)
    {
        // This is the row count plus one, capped by the column count. rows=4, columns=3 gives 3;
        // rows=2, columns=3 also gives 3, and the extra slot is trimmed at the end.
        var singularCount = Math.Min(matrix.RowCount + 1, matrix.ColumnCount);
        var a = matrix.Clone();
        var rows = a.RowCount;
        var columns = a.ColumnCount;

        var s = Vector<float>.Build.SameAs(a, singularCount);
        var u = Matrix<float>.Build.SameAs(a, rows, rows, true);
        var v = Matrix<float>.Build.SameAs(a, columns, columns, true);
        // e holds the superdiagonal, and during reduction it holds the row being transformed. work
        // is scratch space for applying right reflectors to the rows below.
        var e = new float[columns];
        var work = new float[rows];

        var ncu = rows;
        // nct counts the columns that get a left reflector and nrt the rows that get a right one.
        // For rows=4, columns=3 this gives nct=3, nrt=1 and lu=3.
        var nct = Math.Min(rows - 1, columns);
        var nrt = Math.Max(0, Math.Min(columns - 2, rows));
        var lu = Math.Max(nct, nrt);

        // Reduce to bidiagonal form: diagonal in s, super-diagonal in e.
        for (var l = 0; l < lu; l++)
        {
            var lp1 = l + 1;
            if (l < nct)
            {
                s[l] = ColumnNorm(a, rows, l, l);
                // A zero column norm means there is nothing to eliminate, so s[l] stays zero and
                // later columns are not touched.
                if (s[l] != 0.0f)
                {
                    if (a.At(l, l) != 0.0f)
                    {
                        // Giving the norm the sign of the diagonal makes the 1 + a(l,l) sum below
                        // add same-sign values, which avoids cancellation.
                        s[l] = Sign(s[l], a.At(l, l));
                    }

                    ScaleColumn(a, rows, l, l, 1.0f / s[l]);
                    // The column now holds the Householder vector with leading entry 1 +
                    // |a(l,l)|/norm. The negation of s[l] that follows makes it the reduced
                    // diagonal entry.
                    a.At(l, l, 1.0f + a.At(l, l));
                }

                s[l] = -s[l];
            }

            for (var j = lp1; j < columns; j++)
            {
                if (l < nct && s[l] != 0.0f)
                {
                    // Applies the reflector to column j by subtracting its projection, with the
                    // leading element a(l,l) as the normalizing factor.
                    var t = -DotColumns(a, rows, l, j, l) / a.At(l, l);
                    for (var i = l; i < rows; i++)
                    {
                        a.At(i, j, a.At(i, j) + t * a.At(i, l));
                    }
                }

                // Row l of the updated matrix is copied into e so that a right reflector can be
                // built from it.
                e[j] = a.At(l, j);
            }

            if (computeVectors && l < nct)
            {
                for (var i = l; i < rows; i++)
                {
                    // The Householder vector is kept in U so the left vectors can be accumulated
                    // after the reduction.
                    u.At(i, l, a.At(i, l));
                }
            }

            if (l < nrt)
            {
                // This is the same construction as for the column, now on e[lp1..]; e[l] ends as
                // the superdiagonal entry.
                e[l] = VectorNorm(e, lp1);
                if (e[l] != 0.0f)
                {
                    if (e[lp1] != 0.0f)
                    {
                        e[l] = Sign(e[l], e[lp1]);
                    }

                    ScaleVector(e, lp1, 1.0f / e[l]);
                    e[lp1] = 1.0f + e[lp1];
                }

                e[l] = -e[l];
                // The right reflector is applied to the remaining rows in two passes. First, work
                // gathers each row's dot product with the reflector; then a rank-one update
                // subtracts it.
                if (lp1 < rows && e[l] != 0.0f)
                {
                    for (var i = lp1; i < rows; i++)
                    {
                        work[i] = 0.0f;
                    }

                    for (var j = lp1; j < columns; j++)
                    {
                        for (var i = lp1; i < rows; i++)
                        {
                            work[i] += e[j] * a.At(i, j);
                        }
                    }

                    for (var j = lp1; j < columns; j++)
                    {
                        var factor = -e[j] / e[lp1];
                        for (var i = lp1; i < rows; i++)
                        {
                            a.At(i, j, a.At(i, j) + factor * work[i]);
                        }
                    }
                }

                if (computeVectors)
                {
                    for (var i = lp1; i < columns; i++)
                    {
                        // The right reflector is stored in column l of V from row lp1 down, for
                        // later accumulation.
                        v.At(i, l, e[i]);
                    }
                }
            }
        }

        // m is the size of the bidiagonal to iterate on. For rows=2, columns=3 it is 3, and since
        // rows < m the extra diagonal s[2] is set to zero.
        var m = Math.Min(columns, rows + 1);
        var nctp1 = nct + 1;
        var nrtp1 = nrt + 1;
        if (nct < columns)
        {
            // Entries that no reflector covered are copied straight from the reduced matrix.
            s[nctp1 - 1] = a.At(nctp1 - 1, nctp1 - 1);
        }

        if (rows < m)
        {
            s[m - 1] = 0.0f;
        }

        if (nrtp1 < m)
        {
            e[nrtp1 - 1] = a.At(nrtp1 - 1, m - 1);
        }

        // The QR sweep reads e[k+1] up to e[m-1], and this zero keeps that read from creating a
        // bulge past the block.
        e[m - 1] = 0.0f;

        // Build the left singular vectors.
        if (computeVectors)
        {
            // Columns beyond the last reflector start as identity columns.
            for (var j = nctp1 - 1; j < ncu; j++)
            {
                for (var i = 0; i < rows; i++)
                {
                    u.At(i, j, 0.0f);
                }

                u.At(j, j, 1.0f);
            }

            // Reflectors are applied in reverse order, so each one acts on columns that the later
            // ones have already built. Column l then becomes the first column of its own
            // reflector.
            for (var l = nct - 1; l >= 0; l--)
            {
                if (s[l] != 0.0f)
                {
                    for (var j = l + 1; j < ncu; j++)
                    {
                        var t = -DotColumns(u, rows, l, j, l) / u.At(l, l);
                        for (var i = l; i < rows; i++)
                        {
                            u.At(i, j, u.At(i, j) + t * u.At(i, l));
                        }
                    }

                    ScaleColumn(u, rows, l, l, -1.0f);
                    u.At(l, l, 1.0f + u.At(l, l));
                    for (var i = 0; i < l; i++)
                    {
                        u.At(i, l, 0.0f);
                    }
                }
                else
                {
                    // A zero s[l] means no reflector was formed for this column, so it becomes an
                    // identity column.
                    for (var i = 0; i < rows; i++)
                    {
                        u.At(i, l, 0.0f);
                    }

                    u.At(l, l, 1.0f);
                }
            }
        }

        // Build the right singular vectors.
        if (computeVectors)
        {
            // The same backward accumulation is done for V. The reflector for l lies from row lp1
            // down, and column l itself ends as a unit column.
            for (var l = columns - 1; l >= 0; l--)
            {
                var lp1 = l + 1;
                if (l < nrt && e[l] != 0.0f)
                {
                    for (var j = lp1; j < columns; j++)
                    {
                        var t = -DotColumns(v, columns, l, j, lp1) / v.At(lp1, l);
                        for (var i = l; i < columns; i++)
                        {
                            v.At(i, j, v.At(i, j) + t * v.At(i, l));
                        }
                    }
                }

                for (var i = 0; i < columns; i++)
                {
                    v.At(i, l, 0.0f);
                }

                v.At(l, l, 1.0f);
            }
        }

        // Make the bidiagonal elements real.
        for (var i = 0; i < m; i++)
        {
            if (s[i] != 0.0f)
            {
                var t = s[i];
                var r = s[i] / t;
                s[i] = t;
                if (i < m - 1)
                {
                    e[i] = e[i] / r;
                }

                if (computeVectors)
                {
                    ScaleColumn(u, rows, i, 0, r);
                }
            }

            if (i == m - 1)
            {
                break;
            }

            if (e[i] != 0.0f)
            {
                var t = e[i];
                var r = t / e[i];
                e[i] = t;
                s[i + 1] = s[i + 1] * r;
                if (computeVectors)
                {
                    ScaleColumn(v, columns, i + 1, 0, r);
                }
            }
        }

        // Iterate until the singular values are found.
        var initialCount = m;
        var iterations = 0;
        // Each pass works on the leading m values; m drops by one whenever case 4 accepts s[m-1].
        while (m > 0)
        {
            // The limit counts QR steps for the current value only, because case 4 resets the
            // counter.
            if (iterations >= 1000)
            {
                throw new ConvergenceException();
            }

            int l;
            // Scans upward for a negligible superdiagonal entry. e[l] counts as zero when adding
            // it to |s[l]| + |s[l+1]| leaves the sum equal under Numerics2.AlmostEqual. If no
            // entry qualifies, l ends at -1.
            for (l = m - 2; l >= 0; l--)
            {
                var test = Math.Abs(s[l]) + Math.Abs(s[l + 1]);
                if (Numerics2.AlmostEqual(test + Math.Abs(e[l]), test, 7))
                {
                    e[l] = 0.0f;
                    break;
                }
            }

            int kind;
            // A negligible e[m-2] isolates s[m-1], so that value has converged.
            if (l == m - 2)
            {
                kind = 4;
            }
            else
            {
                int ls;
                // Otherwise the code looks for a negligible diagonal entry between l and m-1,
                // measured against its neighbouring superdiagonals.
                for (ls = m - 1; ls > l; ls--)
                {
                    var test = 0.0f;
                    if (ls != m - 1)
                    {
                        test += Math.Abs(e[ls]);
                    }

                    if (ls != l + 1)
                    {
                        test += Math.Abs(e[ls - 1]);
                    }

                    if (Numerics2.AlmostEqual(test + Math.Abs(s[ls]), test, 7))
                    {
                        s[ls] = 0.0f;
                        break;
                    }
                }

                // With no negligible diagonal, the block is unreduced and gets a QR step. A
                // negligible last diagonal is deflated from the bottom, and one in the middle
                // splits the block at ls.
                if (ls == l)
                {
                    kind = 3;
                }
                else if (ls == m - 1)
                {
                    kind = 1;
                }
                else
                {
                    kind = 2;
                    l = ls;
                }
            }

            // From here on, l is the first index of the block being worked on.
            l++;

            switch (kind)
            {
                case 1:
                {
                    // Deflate negligible s[m - 1].
                    var f = e[m - 2];
                    // The removed e[m-2] becomes the bulge f, chased upward from k=m-2 down to l.
                    // Each rotation mixes column k with column m-1 of V.
                    e[m - 2] = 0.0f;
                    for (var kk = l; kk < m - 1; kk++)
                    {
                        var k = m - 2 - kk + l;
                        var diagonal = s[k];
                        Rotate(ref diagonal, ref f, out var cs, out var sn);
                        s[k] = diagonal;
                        if (k != l)
                        {
                            f = -sn * e[k - 1];
                            e[k - 1] = cs * e[k - 1];
                        }

                        if (computeVectors)
                        {
                            RotateColumns(v, columns, k, m - 1, cs, sn);
                        }
                    }

                    break;
                }

                case 2:
                {
                    // Split at negligible s[l].
                    var f = e[l - 1];
                    // The coupling e[l-1] is pushed rightward from k=l to m-1 by rotating columns
                    // k and l-1 of U, which decouples row l-1.
                    e[l - 1] = 0.0f;
                    for (var k = l; k < m; k++)
                    {
                        var diagonal = s[k];
                        Rotate(ref diagonal, ref f, out var cs, out var sn);
                        s[k] = diagonal;
                        f = -sn * e[k];
                        e[k] = cs * e[k];
                        if (computeVectors)
                        {
                            RotateColumns(u, rows, k, l - 1, cs, sn);
                        }
                    }

                    break;
                }

                case 3:
                {
                    // Perform one QR step.
                    var scale = 0.0f;
                    // Dividing by the largest of these five entries keeps the squares in the shift
                    // from overflowing or underflowing.
                    scale = Math.Max(scale, Math.Abs(s[m - 1]));
                    scale = Math.Max(scale, Math.Abs(s[m - 2]));
                    scale = Math.Max(scale, Math.Abs(e[m - 2]));
                    scale = Math.Max(scale, Math.Abs(s[l]));
                    scale = Math.Max(scale, Math.Abs(e[l]));

                    var sm = s[m - 1] / scale;
                    var smm1 = s[m - 2] / scale;
                    var emm1 = e[m - 2] / scale;
                    var sl = s[l] / scale;
                    var el = e[l] / scale;
                    // b and c come from the trailing entries of the block. The shift is computed
                    // as c / (b + sign(b)·sqrt(b² + c)), a form that avoids subtracting nearly
                    // equal numbers.
                    var b = ((smm1 + sm) * (smm1 - sm) + emm1 * emm1) / 2.0f;
                    var c = sm * emm1 * (sm * emm1);
                    var shift = 0.0f;
                    if (b != 0.0f || c != 0.0f)
                    {
                        shift = (float)Math.Sqrt(b * b + c);
                        if (b < 0.0f)
                        {
                            shift = -shift;
                        }

                        shift = c / (b + shift);
                    }

                    // f and g seed the bulge chase with the shifted leading entries of the block.
                    var f = (sl + sm) * (sl - sm) + shift;
                    var g = sl * el;
                    // Each step rotates columns k and k+1 on the right (V) and then on the left
                    // (U), pushing the bulge g one position down. e[k-1] receives the value left
                    // over from the previous step.
                    for (var k = l; k < m - 1; k++)
                    {
                        Rotate(ref f, ref g, out var cs, out var sn);
                        if (k != l)
                        {
                            e[k - 1] = f;
                        }

                        f = cs * s[k] + sn * e[k];
                        e[k] = cs * e[k] - sn * s[k];
                        g = sn * s[k + 1];
                        s[k + 1] = cs * s[k + 1];
                        if (computeVectors)
                        {
                            RotateColumns(v, columns, k, k + 1, cs, sn);
                        }

                        Rotate(ref f, ref g, out cs, out sn);
                        s[k] = f;
                        f = cs * e[k] + sn * s[k + 1];
                        s[k + 1] = -sn * e[k] + cs * s[k + 1];
                        g = sn * e[k + 1];
                        e[k + 1] = cs * e[k + 1];
                        if (computeVectors && k < rows)
                        {
                            RotateColumns(u, rows, k, k + 1, cs, sn);
                        }
                    }

                    // The remaining bulge value becomes the new last superdiagonal entry.
                    e[m - 2] = f;
                    iterations++;
                    break;
                }

                case 4:
                {
                    // Convergence: make the singular value positive and order it.
                    if (s[l] < 0.0f)
                    {
                        // Negating column l of V as well keeps the product of the factors
                        // unchanged.
                        s[l] = -s[l];
                        if (computeVectors)
                        {
                            ScaleColumn(v, columns, l, 0, -1.0f);
                        }
                    }

                    // Bubbles the value down past smaller converged ones and swaps the matching U
                    // and V columns, so the values end in descending order.
                    while (l != initialCount - 1)
                    {
                        if (s[l] >= s[l + 1])
                        {
                            break;
                        }

                        var t = s[l];
                        s[l] = s[l + 1];
                        s[l + 1] = t;
                        if (computeVectors && l < columns)
                        {
                            SwapColumns(v, columns, l, l + 1);
                        }

                        if (computeVectors && l < rows)
                        {
                            SwapColumns(u, rows, l, l + 1);
                        }

                        l++;
                    }

                    iterations = 0;
                    // The block shrinks by one, and the next pass works on the values above this
                    // one.
                    m--;
                    break;
                }
            }
        }

        if (computeVectors)
        {
            // The object keeps Vᵀ, which Solve reads as VT.
            v = v.Transpose();
        }

        // The extra slot from singularCount is dropped; for rows=2, columns=3 the vector goes from
        // 3 entries to 2.
        if (rows < columns)
        {
            singularCount--;
            var trimmed = Vector<float>.Build.SameAs(a, singularCount);
            for (var i = 0; i < singularCount; i++)
            {
                trimmed[i] = s[i];
            }

            s = trimmed;
        }

        return new SvdDecomposition(s, u, v, computeVectors);
    }

    /// <summary>
    /// Returns |magnitude| with the sign of sign. Both callers check that sign is nonzero first,
    /// since zero would give NaN.
    /// </summary>
    private static float Sign(float magnitude, float sign)
    {
        return Math.Abs(magnitude) * (sign / Math.Abs(sign));
    }

    private static void SwapColumns(Matrix<float> matrix, int rowCount, int columnA, int columnB)
    {
        for (var i = 0; i < rowCount; i++)
        {
            var value = matrix.At(i, columnA);
            matrix.At(i, columnA, matrix.At(i, columnB));
            matrix.At(i, columnB, value);
        }
    }

    /// <summary>
    /// A rowStart of 0 scales the whole column; l scales only the reflector part below the
    /// diagonal.
    /// </summary>
    private static void ScaleColumn(Matrix<float> matrix, int rowCount, int column, int rowStart, float factor)
    {
        for (var i = rowStart; i < rowCount; i++)
        {
            matrix.At(i, column, matrix.At(i, column) * factor);
        }
    }

    private static void ScaleVector(float[] values, int start, float factor)
    {
        for (var i = start; i < values.Length; i++)
        {
            values[i] = values[i] * factor;
        }
    }

    /// <summary>
    /// Builds a plane rotation (c, s) that maps (da, db) to (r, 0). r takes the sign of the
    /// larger-magnitude input, and both inputs are divided by |da|+|db| before squaring. E.g. 3, 4
    /// gives r=5, c=0.6, s=0.8, and db returns 1/c ≈ 1.667.
    /// </summary>
    private static void Rotate(ref float da, ref float db, out float c, out float s)
    {
        float r, z;
        var roe = db;
        var absA = Math.Abs(da);
        var absB = Math.Abs(db);
        if (absA > absB)
        {
            roe = da;
        }

        var scale = absA + absB;
        // When both inputs are zero, the rotation is the identity.
        if (scale == 0.0f)
        {
            c = 1.0f;
            s = 0.0f;
            r = 0.0f;
            z = 0.0f;
        }
        else
        {
            var scaledA = da / scale;
            var scaledB = db / scale;
            r = scale * (float)Math.Sqrt(scaledA * scaledA + scaledB * scaledB);
            if (roe < 0.0f)
            {
                r = -r;
            }

            c = da / r;
            s = db / r;
            z = 1.0f;
            if (absA > absB)
            {
                z = s;
            }

            if (absB >= absA && c != 0.0f)
            {
                z = 1.0f / c;
            }
        }

        da = r;
        db = z;
    }

    private static float ColumnNorm(Matrix<float> matrix, int rowCount, int column, int rowStart)
    {
        var sum = 0.0f;
        for (var i = rowStart; i < rowCount; i++)
        {
            sum += matrix.At(i, column) * matrix.At(i, column);
        }

        return (float)Math.Sqrt(sum);
    }

    private static float VectorNorm(float[] values, int start)
    {
        var sum = 0.0f;
        for (var i = start; i < values.Length; i++)
        {
            sum += values[i] * values[i];
        }

        return (float)Math.Sqrt(sum);
    }

    /// <summary>
    /// Summing from rowStart limits reflector work to the rows at and below the current step.
    /// </summary>
    private static float DotColumns(Matrix<float> matrix, int rowCount, int columnA, int columnB, int rowStart)
    {
        var sum = 0.0f;
        for (var i = rowStart; i < rowCount; i++)
        {
            sum += matrix.At(i, columnB) * matrix.At(i, columnA);
        }

        return sum;
    }

    /// <summary>
    /// For each row, column A gets c·A + s·B and column B gets c·B − s·A. Both values are computed
    /// before either is written.
    /// </summary>
    private static void RotateColumns(Matrix<float> matrix, int rowCount, int columnA, int columnB, float c, float s)
    {
        for (var i = 0; i < rowCount; i++)
        {
            var first = c * matrix.At(i, columnA) + s * matrix.At(i, columnB);
            var second = c * matrix.At(i, columnB) - s * matrix.At(i, columnA);
            matrix.At(i, columnB, second);
            matrix.At(i, columnA, first);
        }
    }

    /// <summary>
    /// Computes x = V·diag(1/S)·Uᵀ·B one right-hand-side column at a time, reusing vt as scratch
    /// for each column.
    /// </summary>
    public override void Solve(Matrix<float> input, Matrix<float> result)
    {
        // Without the singular vectors U and VT are zero, and the solve would give zeros.
        if (!VectorsComputed)
        {
            throw new InvalidOperationException();
        }

        if (!IsFullRank)
        {
            throw new InvalidOperationException(StringResolver.GetString(-1079729830));
        }

        // Check for proper arguments.
        if (input.ColumnCount != result.ColumnCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722905));
        }

        if (U.RowCount != input.RowCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722929));
        }

        if (VT.ColumnCount != result.RowCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722905));
        }

        var mn = Math.Min(U.RowCount, VT.ColumnCount);

        // Compute Y = UT*B
        var bnum = input.ColumnCount;
        var vt = new float[VT.ColumnCount];
        for (var j = 0; j < bnum; j++)
        {
            for (var i = 0; i < VT.ColumnCount; i++)
            {
                var value = 0.0f;
                // Entries past min(rows, columns) have no singular value and contribute zero. The
                // division by S[i] is reached only after the IsFullRank check passes.
                if (i < mn)
                {
                    for (var k = 0; k < U.RowCount; k++)
                    {
                        value += U.At(k, i) * input.At(k, j);
                    }

                    value /= S[i];
                }

                vt[i] = value;
            }

            for (var i = 0; i < VT.ColumnCount; i++)
            {
                var sum = 0.0f;
                for (var k = 0; k < VT.ColumnCount; k++)
                {
                    // VT.At(k, i) is V(i, k), so this multiplies by V rather than Vᵀ.
                    sum += VT.At(k, i) * vt[k];
                }

                result.At(i, j, sum);
            }
        }
    }

    /// <summary>
    /// Takes the same steps as the matrix overload, for a single right-hand side.
    /// </summary>
    public override void Solve(Vector<float> input, Vector<float> result)
    {
        // Without the singular vectors U and VT are zero, and the solve would give zeros.
        if (!VectorsComputed)
        {
            throw new InvalidOperationException();
        }

        if (!IsFullRank)
        {
            throw new InvalidOperationException(StringResolver.GetString(-1079729830));
        }

        // Check for proper arguments.
        if (U.RowCount != input.Count)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }

        if (VT.ColumnCount != result.Count)
        {
            throw Matrix<float>.DimensionsDontMatch<ArgumentException>(VT, result, null);
        }

        var mn = Math.Min(U.RowCount, VT.ColumnCount);

        // Compute Y = UT*B
        var vt = new float[VT.ColumnCount];
        for (var i = 0; i < VT.ColumnCount; i++)
        {
            var value = 0.0f;
            if (i < mn)
            {
                for (var k = 0; k < U.RowCount; k++)
                {
                    value += U.At(k, i) * input[k];
                }

                value /= S[i];
            }

            vt[i] = value;
        }

        for (var i = 0; i < VT.ColumnCount; i++)
        {
            var sum = 0.0f;
            for (var k = 0; k < VT.ColumnCount; k++)
            {
                sum += VT.At(k, i) * vt[k];
            }

            result[i] = sum;
        }
    }
}
