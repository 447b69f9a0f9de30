/*
 * Derives rank, 2-norm, condition number and determinant from the singular values S and the factor
 * matrices U and VT. S[0] is read as the largest magnitude and S[last] as the smallest.
 */
using System;
using System.Linq;
using System.Numerics;

internal abstract class ComplexDecompositionBase : MatrixBase2<Complex>
{
    public override int Rank
    {
        get
        {
            // The cutoff scales machine precision at the largest magnitude by the larger
            // dimension, so tiny values below it do not count toward the rank.
            double threshold = Numerics2.EpsilonOf(S.AbsoluteMaximum().Magnitude) * Math.Max(U.RowCount, VT.RowCount);
            return Enumerable.Count(S, value => value.Magnitude > threshold);
        }
    }

    public override double L2Norm
    {
        get
        {
            return S[0].Magnitude;
        }
    }

    public override Complex ConditionNumber
    {
        get
        {
            int last = Math.Min(U.RowCount, VT.ColumnCount) - 1;
            return S[0].Magnitude / S[last].Magnitude;
        }
    }

    public override Complex Determinant
    {
        get
        {
            if (U.RowCount != VT.ColumnCount)
            {
                throw new ArgumentException(StringResolver.GetString(-1079722496));
            }
            // Returns 0 at the first near-zero value; otherwise the magnitude of the product, e.g.
            // values 2 and 3 give 6.
            Complex determinant = Complex.One;
            foreach (Complex value in S)
            {
                determinant *= value;
                if (Numerics2.AlmostEqual(value.Magnitude, 0d))
                {
                    return 0;
                }
            }
            return determinant.Magnitude;
        }
    }
}
