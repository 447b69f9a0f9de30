using MathNet.Numerics.LinearAlgebra;

internal abstract class DeterminantCalculator : LuDecompositionBase<double>
{
	public override double Determinant()
	{
		double result = 1.0;
		for (int i = 0; i < luFactors.GetRowCount(); i++)
		{
			if (pivots[i] != i)
			{
				result *= -luFactors.At(i, i);
			}
			else
			{
				result *= luFactors.At(i, i);
			}
		}
		return result;
	}
}
